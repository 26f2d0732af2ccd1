/*
 * Runs a tank-shop screen: the player steps through 15 tanks, buys tanks with coins and buys skins
 * with coins or a rewarded video. Ownership lives in two persisted bool arrays, one per tank and
 * one with six skin slots per tank, which Awake loads and every purchase writes back. Each step to
 * another tank recomputes the price label, the buy or play panels and the stat bars in a fixed
 * order. The static members let other code reach the selection and the unlock-all routines through
 * Instance, so Awake must have run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tankers
{
    public class UpgradeHandler : MonoBehaviour
    {

        /// <summary>
        /// Set in Awake; every static method below dereferences it.
        /// </summary>
        public static UpgradeHandler Instance = null;

        /// <summary>
        /// Tank index last passed to ChooseCharacter, which SelectTank always feeds with
        /// upgradeIndex.
        /// </summary>
        public static int selectedUpgrade;
        /// <summary>
        /// Skin slot 0 to 5 within the current tank, set whenever a skin is equipped or bought and
        /// cleared back to 0 on every tank change.
        /// </summary>
        public static int selectedType;

        public TankSkin[] skinUpgrades;
        public TankUpgrade[] upgrades;

        [SerializeField]
        private Text health;
        [SerializeField]
        private Text bulletSpeed;
        [SerializeField]
        private Text priceTxt;
        [SerializeField]
        private Text skinPriceTxt;
        [SerializeField]
        private Text title;
        [SerializeField]
        private Image healthBar;
        [SerializeField]
        private Image bullSpeedBar;
        [SerializeField]
        public Color disableColor;

        [SerializeField]
        private Button next;
        [SerializeField]
        private Button prev;
        public static bool canReloadGame = false;
        /// <summary>
        /// Read by upgradeIndex, so they need at least as many entries as tankNames.
        /// </summary>
        public int[] prices;
        /// <summary>
        /// Only entries 0 to 2 are read directly; slots 3 to 5 all share entry 1's price (see
        /// SelectSkinPrice).
        /// </summary>
        public int[] skinPrices;
        private string[] tankNames = new string[]{
                "Tecler", "Assaulto ", "Breach","Fargo ","Armor","Fercule",
                "Strycer","Bradle","Rotora","Raguno","Shooter","Folverin","Riger","Olifante","Calid "};
        public CharItem[] characters;

        /// <summary>
        /// Static, so the browsed tank is shared by all instances and keeps its value when this
        /// component is created again.
        /// </summary>
        private static int upgradeIndex = 0;
        [SerializeField]
        private GameObject play1;
        [SerializeField]
        private GameObject play2;
        [SerializeField]
        private GameObject unlockAllTanks;

        [SerializeField]
        private GameObject price;
        /// <summary>
        /// Skin slot last tapped for the current tank; reset to 0 on every tank change.
        /// </summary>
        private int selectedSkin = 0;
        [SerializeField]
        private Sprite videoIcon;
        [SerializeField]
        private Sprite coinIcon;
        public bool[] unlocked;
        public bool[] unlockedSkins;

        void Awake()
        {
            Instance = this;
            // The first tank is always owned, and that is saved back at once.
            unlocked = PlayerPrefsX.GetBoolArray(GameEnums.charactersBought, false, 15);
            unlocked[0] = true;
            PlayerPrefsX.SetBoolArray(GameEnums.charactersBought, unlocked);
            // Skin ownership is flat: skin s of tank t sits at t * 6 + s, so 15 tanks give 90
            // slots.
            unlockedSkins = PlayerPrefsX.GetBoolArray(GameEnums.skinsBought, false, unlocked.Length*6);
            // Every sixth slot (0, 6, ... 84) is the default skin of a tank, which is always
            // owned.
            for (int i = 0; i < 90;i++)
            {
                if (i % 6 == 0)
                {
                    unlockedSkins[i] = true;
                }
            }
            PlayerPrefsX.SetBoolArray(GameEnums.skinsBought, unlockedSkins);
            AssignPrices();
            CheckChars();
        }

        // Use this for initialization
        void Start()
        {
            next.onClick.AddListener(() =>
            {
                nextFun();
            });
            prev.onClick.AddListener(() =>
            {
                prevFun();
            });
            RefreshFeatures();
            unlockAllBtnCheck();
        }

        /// <summary>
        /// Turns off the components rather than deactivating the objects, because RefreshFeatures
        /// and CheckChars call SetActive(true) on these objects again; with the components off they
        /// stay hidden.
        /// </summary>
        static void unlockAllBtnCheck()
        {
            if (IsAllUnlocked())
            {
                Instance.unlockAllTanks.GetComponent<Image>().enabled = false;
                Instance.unlockAllTanks.GetComponent<Button>().enabled = false;
                Instance.unlockAllTanks.GetComponentInChildren<Text>().enabled = false;

                Instance.play2.GetComponent<Image>().enabled = false;
                Instance.play2.GetComponent<Button>().enabled = false;
                Instance.play2.GetComponentInChildren<Text>().enabled = false;
            }
        }
        /// <summary>
        /// Reloads both arrays from storage so changes made through the static unlock methods
        /// appear, then redraws the current tank.
        /// </summary>
        public void RefreshAllUnlockedTanks()
        {
            unlocked = PlayerPrefsX.GetBoolArray(GameEnums.charactersBought);
            unlockedSkins = PlayerPrefsX.GetBoolArray(GameEnums.skinsBought);
            AssignPrices();
            CheckChars();
            resetIndexes();
            RefreshFeatures();
        }
        private void nextFun()
        {
            // upgradeIndex stops at the last tank, 14, because every array read next is indexed by
            // it.
            upgradeIndex = Mathf.Min(upgradeIndex + 1, tankNames.Length - 1);
            AssignPrices();
            CheckChars();
            resetIndexes();
            RefreshFeatures();
        }
        private void RefreshFeatures()
        {
            // The bars scale stats against 300: a health of 100 fills a third, and a bulletSpeed
            // of 0.2 becomes 200 / 300, about two thirds.
            healthBar.fillAmount = upgrades[upgradeIndex].health / 300;
            bullSpeedBar.fillAmount = upgrades[upgradeIndex].bulletSpeed * 1000 / 300;
            Debug.Log("-- isunlocked " + unlocked[upgradeIndex]);
            // An owned tank also becomes the selection, through SelectTank.
            if (unlocked[upgradeIndex])
            {
                SelectTank();
                characters[upgradeIndex].Refresh();
                play1.SetActive(true);
                play2.SetActive(false);
                unlockAllTanks.SetActive(true);
            }
            else
            {
            play1.SetActive(false);
            play2.SetActive(true);
            unlockAllTanks.SetActive(false);
            }
        }
        private void prevFun()
        {
            upgradeIndex = Mathf.Max(upgradeIndex - 1, 0);
            AssignPrices();
            CheckChars();
            resetIndexes();
            RefreshFeatures();
        }

        private void AssignPrices()
        {
            Debug.Log("upgradeIndex " + upgradeIndex);
            priceTxt.text = prices[upgradeIndex] + "";
            title.text = tankNames[upgradeIndex];
        }

        public void ChooseCharacter(int serial)
        {
            selectedUpgrade = serial;
        }
        public void GotoGame()
        {
            
        }

        public void BuyCharacter(Text txt)
        {
            int cur = upgradeIndex;
            // An owned tank just equips: the button's parent is hidden and the tank is selected.
            if (unlocked[cur])
            {
                txt.text = "Equipped";
                txt.transform.parent.gameObject.SetActive(false);
                SelectTank();
                return;
            }
            else
            {
                // The cost is read back from the button label set by AssignPrices, so the label
                // must hold a plain number here or int.Parse throws.
                int cost = int.Parse(txt.text);
                if (StoreManager.GetCoins() >= cost)
                {
                    StoreManager.DeductCoins(cost);
                    unlocked[cur] = true;
                    PlayerPrefsX.SetBoolArray(GameEnums.charactersBought, unlocked);

                    CheckChars();
                    characters[cur].Refresh();
                    play1.SetActive(true);
                    play2.SetActive(false);
                    SelectTank();
                }
                else
                {
                    // The ad manager's instance is used without the null check made in BuySkin.
                    AdManager.instance.BuyItem(0, true, this.gameObject);
                    AdManager.instance.ShowToast("Not enough coins");
                }
            }
        }
        public void BuySkin(Text txt)
        {
            Debug.Log("selectedType " + selectedType + " selectedSkin " + selectedSkin);
            // Flat skin index, for example tank 3 with skin 4 gives 3 * 6 + 4 = 22.
            int  serial = selectedSkin + upgradeIndex*6;
            // The branch is chosen by the label text; "Equipped" also contains "Equip", so tapping
            // an equipped skin takes this branch.
            if (txt.text.Contains("Equip"))
            {
                txt.text = "Equipped";
                txt.transform.parent.gameObject.SetActive(false);
                unlockedSkins[serial] = true;
                PlayerPrefsX.SetBoolArray(GameEnums.skinsBought, unlockedSkins);
                CheckChars();
                selectedType = selectedSkin;
            }
            else if(txt.text.Contains("Watch video"))
            {
                if (AdManager.instance)
                {
                    // serial is captured when the button is tapped, so the video reward credits
                    // that skin even if the selection changes before the callback.
                    AdManager.instance.ShowRewardVideoWithCallback(delegate (bool result)
                    {
                        if (result)
                        {
                            unlockedSkins[serial] = true;
                           PlayerPrefsX.SetBoolArray(GameEnums.skinsBought, unlockedSkins);
                            selectedType = selectedSkin;
                            Debug.Log("selectedType " + selectedType + " selectedSkin " + selectedSkin);
                            skinPriceTxt.transform.parent.gameObject.SetActive(false);
                            play1.SetActive(true);
                            play2.SetActive(false);
                            unlockAllTanks.SetActive(true);
                            unlockAllTanks.SetActive(true);
                        }
                        else
                        {
                            Debug.Log("video fail");
                        }
                    });

                }
            }
            else
            {
                // Any other label is taken as a coin price written by SelectSkinPrice.
                int cost = int.Parse(txt.text);
                if (StoreManager.GetCoins() >= cost)
                {
                    StoreManager.DeductCoins(cost);
                    unlockedSkins[serial] = true;
                    PlayerPrefsX.SetBoolArray(GameEnums.skinsBought, unlockedSkins);

                    selectedType = selectedSkin;
                    Debug.Log("selectedType " + selectedType + " selectedSkin " + selectedSkin);
                    skinPriceTxt.transform.parent.gameObject.SetActive(false);
                    play1.SetActive(true);
                    play2.SetActive(false);
                    unlockAllTanks.SetActive(true);
                    unlockAllTanks.SetActive(true);
                }
                else
                {
                    AdManager.instance.ShowToast("Not enough coins");
                }
            }
        }

        public void SelectSkinPrice(int skinIndex)
        {
            // A tank not yet bought keeps its price panel and no Play button, whatever skin is tapped.
            if (!unlocked[upgradeIndex]) return;
            priceTxt.transform.parent.gameObject.SetActive(false);
            skinPriceTxt.transform.parent.gameObject.SetActive(true);
            Debug.Log("SelectSkinPrice" + skinIndex);
            // Same flat index as BuySkin: skin 2 of tank 5 reads slot 32.
            int skinIdx = skinIndex + upgradeIndex * 6;
            Debug.Log(skinIdx + " is unlocked" + unlockedSkins[skinIdx]);
            selectedSkin = skinIndex;
            skinPriceTxt.transform.parent.Find("Icon").GetComponent<Image>().sprite = coinIcon;
            // Owned skins are equipped at once and hide the skin price panel.
            if (unlockedSkins[skinIdx])
            {
                skinPriceTxt.text = "Equipped";
                skinPriceTxt.transform.parent.gameObject.SetActive(false);
                skinPriceTxt.transform.parent.Find("Icon").GetComponent<Image>().enabled = false;
                play1.SetActive(true);
                play2.SetActive(false);
                unlockAllTanks.SetActive(true);
                selectedType = selectedSkin;
            }
            else
            {

                play1.SetActive(false);
                play2.SetActive(true);
                unlockAllTanks.SetActive(false);
                // Skins 3 to 5 are charged skinPrices[1].
                if (skinIndex >=3) {
                    skinPriceTxt.text = skinPrices[1] + "";
                    skinPriceTxt.transform.parent.Find("Icon").GetComponent<Image>().enabled = true;
                }
                else{
                   // A price of zero or below makes one of the first three skins show as free and
                   // equipped.
                   if (skinPrices[skinIndex] <= 0)
                    {
                        skinPriceTxt.text = "Equipped";
                        skinPriceTxt.transform.parent.gameObject.SetActive(false);
                        skinPriceTxt.transform.parent.Find("Icon").GetComponent<Image>().enabled = false;
                    }
                    else
                    {
                        skinPriceTxt.text = skinPrices[skinIndex] + "";
                        skinPriceTxt.transform.parent.Find("Icon").GetComponent<Image>().enabled = true;
                    }
                }
            
            }
        }
        /// <summary>
        /// Resets the panels to the tank price, with the skin price hidden, and hides the price
        /// again if the tank is already owned; it must run after AssignPrices has written the
        /// label.
        /// </summary>
        private void CheckChars()
        {
            priceTxt.transform.parent.gameObject.SetActive(true);
            skinPriceTxt.transform.parent.gameObject.SetActive(false);
            priceTxt.transform.parent.Find("Icon").GetComponent<Image>().enabled = true;
            if (unlocked[upgradeIndex])
            {
                priceTxt.text = "Equipped";
                play1.SetActive(true);
                play2.SetActive(false);
                unlockAllTanks.SetActive(true);
                priceTxt.transform.parent.Find("Icon").GetComponent<Image>().enabled = false;
                priceTxt.transform.parent.gameObject.SetActive(false);

            }
            Debug.Log("CheckChars");

        }
        private void resetIndexes()
        {
            selectedSkin = 0;
            selectedType = 0;
        }

        /// <summary>
        /// Clears only selectedType before RefreshAllUnlockedTanks, which in turn clears
        /// selectedSkin through resetIndexes.
        /// </summary>
        public static void resetAllIndexes()
        {
            selectedType = 0;
            Instance.RefreshAllUnlockedTanks();
        }
        /// <summary>
        /// Logs selectedType, so on a tank change resetIndexes runs first and the log shows 0.
        /// </summary>
        public void SelectTank()
        {
            Debug.Log("selectTank " + upgradeIndex+ " selectedType " + selectedType);
            Instance.ChooseCharacter(upgradeIndex);
        }

        /// <summary>
        /// Works only on storage and does not touch Instance's arrays; call RefreshAllUnlockedTanks
        /// afterwards to show the change.
        /// </summary>
        public static void UnlockAllTanksAndSkins()
        {
            bool[] unlocked = PlayerPrefsX.GetBoolArray(GameEnums.charactersBought, false, 15);
            for (int i = 0; i < 15; i++)
            {
                unlocked[i] = true;
            }
            PlayerPrefsX.SetBoolArray(GameEnums.charactersBought, unlocked);
            // Sized six slots per tank, matching Awake's layout.
            bool[] unlockedSkins = PlayerPrefsX.GetBoolArray(GameEnums.skinsBought, false, unlocked.Length * 6);
            for (int i = 0; i < unlockedSkins.Length; i++)
            {
                unlockedSkins[i] = true;
            }
            PlayerPrefsX.SetBoolArray(GameEnums.skinsBought, unlockedSkins);
            unlockAllBtnCheck();
        }
        /// <summary>
        /// Overwrites Instance.unlocked with the stored array; an empty array counts as all
        /// unlocked.
        /// </summary>
        public static bool IsAllUnlocked()
        {
            bool retVal = true;
            Instance.unlocked = PlayerPrefsX.GetBoolArray(GameEnums.charactersBought);
            foreach (bool item in Instance.unlocked)
            {
                if (item == false)
                {
                    retVal = false;
                }
            }
            return retVal;
        }
    }

    [System.Serializable]
    public class TankUpgrade
    {
        public float health = 100;
        public float bulletSpeed = .2f;

    }

    [System.Serializable]
    public class TankSkin
    {
        public BodySkin[] bodies;
        public Sprite[] canonSkins;
        public Sprite[] topSkins;
        public Sprite bulletSkin;
    }
    [System.Serializable]
    public class BodySkin
    {
        public Sprite[] bodySkins;
    }
}
