/*
 * Shows the skins of one upgrade tier, chosen by serial, in a shop entry: a preview tank and one
 * button per body skin. The buttons are found under skinbtnsParent at Start, filled by Refresh,
 * and locked or dimmed by the tier's unlock flag. SelectSkin changes the preview and passes the
 * index on to UpgradeHandler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tankers
{
    public class CharItem : MonoBehaviour
    {
        [SerializeField]
        private Transform skinbtnsParent, tankModel;
        [SerializeField]
        private Button[] skinbuttons;
        [SerializeField]
        private int serial;

        private void Start()
        {
            skinbuttons = skinbtnsParent.GetComponentsInChildren<Button>();

            Refresh();

            tankModel.GetComponent<Image>().sprite = UpgradeHandler.Instance.skinUpgrades[serial].bodies[0].bodySkins[0];
            tankModel.transform.Find("Top").GetComponent<Image>().sprite = UpgradeHandler.Instance.skinUpgrades[serial].topSkins[0];

        }

        public void Refresh()
        {
            // Button s shows body s and top s, so the tier needs at least as many bodies and top
            // skins as there are buttons.
            for (int s = 0; s < skinbuttons.Length; s++)
            {
                skinbuttons[s].transform.Find("Skin").GetComponent<Image>().sprite = UpgradeHandler.Instance.skinUpgrades[serial].bodies[s].bodySkins[0];
                skinbuttons[s].transform.Find("Skin").transform.Find("Top").GetComponent<Image>().sprite = UpgradeHandler.Instance.skinUpgrades[serial].topSkins[s];
                skinbuttons[s].interactable = UpgradeHandler.Instance.unlocked[serial];

                // A locked tier dims the whole button group to half alpha as well as turning off
                // each button.
                if (UpgradeHandler.Instance.unlocked[serial])
                {
                    skinbtnsParent.GetComponent<CanvasGroup>().alpha = 1;
                }
                else
                {
                    skinbtnsParent.GetComponent<CanvasGroup>().alpha = 0.5f;
                }

            }

            // The preview goes back to skin 0 on every refresh.
            tankModel.GetComponent<Image>().sprite = UpgradeHandler.Instance.skinUpgrades[serial].bodies[0].bodySkins[0];
            tankModel.transform.Find("Top").GetComponent<Image>().sprite = UpgradeHandler.Instance.skinUpgrades[serial].topSkins[0];
        }

        public void SelectSkin(int index)
        {
            Debug.Log(string.Empty + serial + "  " + index);
            tankModel.GetComponent<Image>().sprite = UpgradeHandler.Instance.skinUpgrades[serial].bodies[index].bodySkins[0];
            tankModel.transform.Find("Top").GetComponent<Image>().sprite = UpgradeHandler.Instance.skinUpgrades[serial].topSkins[index];
            UpgradeHandler.Instance.SelectSkinPrice(index);
        }


    }
}
