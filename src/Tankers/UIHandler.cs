/*
 * Drives the scene's screens. ShowPage activates only the entry of pages at the given index and,
 * for that index, sets music, the joystick canvas and ad actions. Start picks the first page from
 * static flags: the upgrade page after a flagged reload, a challenge start, or the menu. PlayGame
 * and PlayChallenge require a name other than the placeholder and show loading page 6. The
 * ShowplayArea coroutine then enables the game object and page 3 after a delay. Retry and
 * GoToUpgrade reload the scene, so only static fields such as gameviews, _menuShowed, reward and
 * lastScore carry over between rounds.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using System.Net;
using System.IO;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tankers
{
    
    public class UIHandler : MonoBehaviour {

        #region Public Variables
        /// <summary>
        /// Set in Awake, so other scripts reach the handler of the current scene through it.
        /// </summary>
        public static UIHandler Instance;
        #endregion

        #region Serialize fields
        [SerializeField] private GameObject[] pages;
        [SerializeField] private GameObject maingameObject;
        [SerializeField] private GameObject leaderBoard;
        [SerializeField] private GameObject lbBtn;
        [SerializeField] private GameObject netAlert;
        [SerializeField] private GameObject sounOn;
        [SerializeField] private GameObject soundOff;
        [SerializeField] private GameObject challengeModeObj;
        
        [SerializeField] private Canvas joysticks;
        [SerializeField] private InputField playerNameTxt;
        [SerializeField] private GameObject[] loadingSlides; //connecting
        [SerializeField] private Text loadingTxt; //connecting
        /// <summary>
        /// On page 0, fields[0] and fields[1] of the first entry receive the best-score and
        /// last-score text.
        /// </summary>
        [SerializeField] public PageFields[] pagesInfo;
        #endregion

        #region Private variables
        public static int lastScore;
        [SerializeField] private Text[] storeItems;
        /// <summary>
        /// Static, so menu visits are counted across scene reloads. On the fifth showing it exceeds
        /// 4, opens the upgrades page and resets.
        /// </summary>
        static int _menuShowed;
        [SerializeField] private Player _player;
        /// <summary>
        /// Raised by ShowplayArea each time play starts. When PlayGame finds it divisible by 3, it
        /// shows page 8 instead and resets it to 1. For example, the first play runs at 1, the
        /// second at 2, and the third at 3, which shows page 8.
        /// </summary>
        static int gameviews=1;

        /// <summary>
        /// Grows by 1000 per watched video and is capped at 3000, giving 1000, 2000, 3000, 3000.
        /// </summary>
        static int reward=1000; 
        float sec;
        int Interval = 2;
        int totalChasing;
        #endregion

        #region Unity Methods
        
        /// <summary>
        /// Disables the joysticks and syncs the sound buttons before Start chooses a page.
        /// </summary>
        void Awake()
        {
            Instance = this;
            joysticks.enabled = false;
            lbBtn.SetActive(false);
            CheckSoundBtn();
            
        }
        [SerializeField] Text _rewardTxt;
        void Start()
        {
            // First check after 1 second, then every 3 seconds until ConnectionCheck cancels
            // itself.
            InvokeRepeating("ConnectionCheck", 1, 3);
            playerNameTxt.text = PlayerPrefs.GetString(GameEnums.ProfileName,"Your Name");
            // Retry or GoToUpgrade sets this before reloading. It is cleared here so the next load
            // returns to the menu.
            if (UpgradeHandler.canReloadGame)
            {
                ShowPage(2);
                UpgradeHandler.canReloadGame = false;
                Debug.Log("From reload");
            }
            else if (GameManager.isChallengeMode)
            {
                PlayChallenge();
            }
            else
            {
                ShowPage(0);
            }
            assignPrices();
        }

        void assignPrices()
        {
            if (AdManager.instance == null) return;
			
        }

        /// <summary>
        /// While unreachable it keeps isNetActive false and keeps polling. The first reachable
        /// check hides the alert and stops polling, so isNetActive is not set false again in this
        /// scene.
        /// </summary>
        void ConnectionCheck()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                GameManager.isNetActive = false;
            }
            else
            {
                netAlert.SetActive(false);
                GameManager.isNetActive = true;
                CancelInvoke("ConnectionCheck");
               
            }
        }

        public void ShowPage(int index)
        {
            // All pages are hidden first. An index outside pages then throws, leaving every page
            // hidden.
            foreach (var o in pages)
            {
                o.SetActive(false);
            }

            pages[index].SetActive(true);

            // Only page 3 turns the joysticks back on.
            joysticks.enabled = false;

            if (index == 0)
            {

                pagesInfo[0].fields[0].text = "Your best Score : " + PlayerPrefs.GetInt("bestScore").ToString();
                pagesInfo[0].fields[1].text = "Your last Score : " + lastScore;

                SoundManager.obj.MUSICSOURCE[0].volume = 1;
                SoundManager.obj.PlaySource1Clip(0, 0);
                SoundManager.obj.PlayBgOf(0,true,2);
                if (AdManager.instance)
                {
                    AdManager.instance.RunActions(AdManager.PageType.Menu, GameManager.playsCount, _player.Score);
                }
                _menuShowed++;
                if (UpgradesInAppPage.instance && _menuShowed > 4)
                {
                    UpgradesInAppPage.instance.Open();
                    _menuShowed = 0;
                }
            }
            else if (index == 1)
            {
                maingameObject.SetActive(false);
                SoundManager.obj.MUSICSOURCE[0].volume = 1;
                SoundManager.obj.PlayBgOf(1, false);
                Debug.Log("--playsCount " + GameManager.playsCount);
                    if (AdManager.instance)
                    {
                        AdManager.instance.RunActions(AdManager.PageType.LC, GameManager.playsCount, _player.Score);
                    }
            }
            else if (index == 2)
            {
                // The upgrade page dims the music to 0.3 and starts it only if it is silent, so a
                // playing track is not restarted.
                SoundManager.obj.MUSICSOURCE[0].volume = 0.3f;
                if (!SoundManager.obj.MUSICSOURCE[0].isPlaying)
                {
                    SoundManager.obj.PlayBgOf(0);
                }

                if (UpgradeHandler.Instance)
                {
                    UpgradeHandler.resetAllIndexes();
                }

                if (AdManager.instance)
                {
                    AdManager.instance.RunActions(AdManager.PageType.Upgrade, GameManager.playsCount, _player.Score);
                }
            }
            else if (index == 3)
            {
                joysticks.enabled = true;
                SoundManager.obj.StopBgM();
                if (AdManager.instance)
                {
                    AdManager.instance.RunActions(AdManager.PageType.InGame, GameManager.playsCount, _player.Score);
                }
            }
            else if (index == 4)
            {

            }
            else
            {
				
                // Indices other than 0 to 4, such as loading page 6 or page 8, fall through to the
                // menu ad actions.
                if (AdManager.instance)
                {
                    AdManager.instance.RunActions(AdManager.PageType.Menu, GameManager.playsCount, _player.Score);
                }
            }
        }

        public void PlayGame(bool _isOnline)
        {
            GameManager.isChallengeMode = false;
            // The placeholder matches the default given in Start, so an unnamed player gets the
            // input field focused instead of a game.
            if (playerNameTxt.text == "Your Name")
            {
                playerNameTxt.ActivateInputField();
                return;
            }
            GameManager.isOnline = _isOnline;
            if (_isOnline == true && GameManager.isNetActive == false)
            {
                netAlert.SetActive(true);
                // Cancelling first stops an earlier pending HideAlert from hiding the alert before
                // the new 3 seconds pass.
                CancelInvoke("HideAlert");
                netAlert.GetComponent<Image>().DOFade(1, 1).From();
                Invoke("HideAlert", 3);
                return;
            }
            joysticks.enabled = true;
            Debug.Log("-- gameviews "+gameviews +" "+ gameviews % 2);
            if (gameviews % 3 == 0)
            {
                ShowPage(8);
                gameviews = 1;
            }
            else
            {
                ShowPage(6); //connecting
                if (_isOnline)
                {
                    // Online play waits 6 seconds on the loading page instead of the default 3.
                    StartCoroutine(ShowplayArea(6));
                }
                else
                {
                    StartCoroutine(ShowplayArea());
                }
            }

        }

        public void PlayChallenge()
        {
            if (playerNameTxt.text == "Your Name")
            {
                playerNameTxt.ActivateInputField();
                return;
            }
            GameManager.isOnline = false;
            GameManager.isChallengeMode = true;
            joysticks.enabled = true;
            ShowPage(6); //connecting
            ChallangesHandler.instance.StartChallenge();
            StartCoroutine(ShowplayArea());
        }

        /// <summary>
        /// Range with integer bounds excludes the maximum, so any slide can be picked. The text
        /// tween always runs for 3 seconds, independent of _delay.
        /// </summary>
        IEnumerator ShowplayArea(int _delay = 3)
        {
            foreach (var o in loadingSlides)
            {
                o.SetActive(false);
            }
            loadingSlides[UnityEngine.Random.Range(0, loadingSlides.Length)].SetActive(true);
            loadingTxt.DOText("Connecting 100%", 3);
            yield return new WaitForSeconds(_delay);
            maingameObject.SetActive(true);
            ShowPage(3);
            gameviews+=1;
        }

        /// <summary>
        /// On a successful video, sets _canonStrength to 20 and starts play with the default delay.
        /// The name and network checks of PlayGame are skipped.
        /// </summary>
        public void WatchBeforeGame()
        {
            AdManager.instance.ShowRewardVideoWithCallback(result =>
            {
                if (result)
                {
                    ShowPage(6);
                    _player._canonStrength = 20;
                    StartCoroutine(ShowplayArea());
                }
            }
                );
        }


        /// <summary>
        /// Parameterless overload for buttons that repeats the last online choice.
        /// </summary>
        public void PlayGame()
        {
            PlayGame(GameManager.isOnline);
        }

        void HideAlert()
        {
            netAlert.SetActive(false);
        }
        public void EnterName()
        {
            PlayerPrefs.SetString(GameEnums.ProfileName,playerNameTxt.text);
        }
        public void Retry()
        {
            // At play counts such as 3 and 6, outside challenge mode, the reload opens the upgrade
            // page through Start.
            if (GameManager.playsCount % 3 == 0 && !GameManager.isChallengeMode)
            {
                UpgradeHandler.canReloadGame = true;
            }
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        public void GoToUpgrade()
        {
            UpgradeHandler.canReloadGame = true;
            // The flag is already true, so the reload opens the upgrade page whatever the play
            // count.
            Retry();
        }
        /// <summary>
        /// The panel and its open button are shown inversely.
        /// </summary>
        public void ShowLeaderboard(bool action)
        {
            leaderBoard.SetActive(action);
            lbBtn.SetActive(!action);
        }

        void Update()
        {
        }

        /// <summary>
        /// Blocks the calling thread until the response arrives. It returns up to the first 80
        /// characters of the body for statuses 200 to 298, and an empty string otherwise. Create
        /// sits outside the try, so a malformed URI throws to the caller. Exceptions thrown inside
        /// the try, including those from GetResponse, return an empty string.
        /// </summary>
        public string GetHtmlFromUri(string resource)
        {
            string html = string.Empty;
            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(resource);
            try
            {
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                    if (isSuccess)
                    {
                        using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                        {
                            //We are limiting the array to 80 so we don't have
                            //to parse the entire html document feel free to 
                            //adjust (probably stay under 300)
                            char[] cs = new char[80];
                            // Reads until 80 characters or the end of the page, and appends only
                            // the characters read.
                            int count = reader.ReadBlock(cs, 0, cs.Length);
                            foreach (char ch in new ArraySegment<char>(cs, 0, count))
                            {
                                html += ch;
                            }
                        }
                    }
                }
            }
            catch
            {
                return string.Empty;
            }
            return html;
        }

        public void SoundOn()
        {
            SoundManager.obj.EnableSounds();
            SoundManager.obj.EnableMusic();
            CheckSoundBtn();
        }
        public void SoundOff()
        {
            SoundManager.obj.DisableMusic();
            SoundManager.obj.DisableSounds();
            CheckSoundBtn();
        }
        void CheckSoundBtn()
        {
            // Exactly one of the two buttons is visible, chosen by the mute flag.
            sounOn.SetActive(!SoundManager.ismutesound);
            soundOff.SetActive(SoundManager.ismutesound);
        }
        public void BuyProduct(int i)
        {
         
        }
        public void Rate()
        {
            AdManager.instance.ShowRatePopUp();
        }

        public void ShowLB()
        {
            AdManager.instance.ShowLeaderBoards();
        }

        public void Share()
        {
           
        }
        #endregion
        public void WatchGetCoins()
        {
            if (AdManager.instance)
            {
                AdManager.instance.ShowRewardVideoWithCallback(result =>
                {
                    if (result)
                    {
                        // Adds the current reward before raising it, so the label then shows the
                        // next payout. For example, a first video pays 1000 and the label reads
                        // 2000.
                        StoreManager.AddCoins(reward);
                        reward += 1000;
                        reward = Mathf.Clamp(reward, 1000, 3000);
                        _rewardTxt.text = "Free coins " + reward;
                    }
                    else
                    {
                        Debug.Log("video fail");
                    }
                }
            );
            }
        }
    }

    /// <summary>
    /// Serializable so each page's text array can be filled in the Inspector through pagesInfo.
    /// </summary>
    [Serializable]
    public class PageFields
    {
        public Text[] fields;
    }
}
