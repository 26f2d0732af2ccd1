/*
 * Runs one timed, score or kill challenge chosen from the saved progress level. StartChallenge
 * shows the briefing, then after six seconds starts once-per-second checks with InvokeRepeating.
 * Each check updates the on-screen counter. When its goal is met, it shows the result page, pays
 * coins, cancels every repeating check and stores the next level in PlayerPrefs. The static
 * instance gives other code access to the handler set up in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Tankers;

public class ChallangesHandler : MonoBehaviour
{

    /// <summary>
    /// Indexed by challengeLevel; StartChallenge replaces a level past the last entry with a random
    /// one.
    /// </summary>
    public ChallangeData[] _challanges;
    public int challengeLevel = 0;

    [SerializeField]
    private GameObject challengeUI;
    [SerializeField]
    private Text timerTxt, detailsTxt, ingameDetail;

    /// <summary>
    /// Set in Awake, so it is only valid after this object has awoken.
    /// </summary>
    public static ChallangesHandler instance;

    private void Awake()
    {
        challengeUI.SetActive(false);

        instance = this;
    }


    System.TimeSpan timeLeft;

    public void StartChallenge()
    {
        // The saved count of completed challenges is also the index of the next one, and it is 0
        // on first play.
        challengeLevel = PlayerPrefs.GetInt(GameEnums.challangesCompleted, 0);


        if (challengeLevel >= _challanges.Length)
        {
            // Random.Range with ints excludes the upper bound, so with 5 entries a player who has
            // finished them all gets an index from 0 to 4.
            challengeLevel = Random.Range(0, _challanges.Length);
        }

        challengeUI.SetActive(true);

        timerTxt.text = string.Empty;

        // Slides the briefing panel out to x 1500 over one second after a five-second delay, just
        // before the checks start at six seconds.
        detailsTxt.transform.parent.DOLocalMoveX(1500, 1).SetDelay(5);
        Debug.Log("challenge level " + challengeLevel);
        if (_challanges[challengeLevel].timeToSurvive > 0)
        {
            // For a timeToSurvive of 90 the span prints as 00:01:30, and each RunTimer call takes
            // one second off it.
            timeLeft = new System.TimeSpan(0, 0, _challanges[challengeLevel].timeToSurvive);
            timerTxt.text = timeLeft.ToString();

            InvokeRepeating("RunTimer", 6, 1);
            detailsTxt.text = "Survive for " + _challanges[challengeLevel].timeToSurvive + " seconds";
        }
        if (_challanges[challengeLevel].taregetScore > 0)
        {
            InvokeRepeating("ValidateScore", 6, 1);
            // If several goals are set, all of them run until one is met, but the last one set
            // decides the briefing text.
            detailsTxt.text = "Score " + _challanges[challengeLevel].taregetScore + string.Empty;
        }

        if (_challanges[challengeLevel].targetsToKill > 0)
        {

            InvokeRepeating("ValidateKills", 6, 1);
            detailsTxt.text = "Destroy " + _challanges[challengeLevel].targetsToKill + " Tanks";
        }
    }

    private void RunTimer()
    {
        ingameDetail.text = "Survive for " + _challanges[challengeLevel].timeToSurvive + " seconds";
        timeLeft = timeLeft.Subtract(System.TimeSpan.FromSeconds(1));
        timerTxt.text = timeLeft.ToString();

        // On success: hide the player, show the result page, grant 200 coins, stop every check and
        // save the next level.
        if (timeLeft.TotalSeconds <= 0)
        {
            GameManager.MainPlayer.hideplayer();
            UIHandler.Instance.ShowPage(7);
            UIHandler.Instance.pagesInfo[2].fields[0].text = "Score : " + GameManager.MainPlayer.Score;
            UIHandler.Instance.pagesInfo[2].fields[1].text = "Kills : " + GameManager.MainPlayer.kills;
            UIHandler.Instance.pagesInfo[2].fields[2].text = "Coins : " + 200;

            StoreManager.AddCoins(200);
            CancelInvoke();

            challengeLevel++;
            PlayerPrefs.SetInt(GameEnums.challangesCompleted, challengeLevel);
            GameManager.isChallengeMode = true;
        }
        else
        {
            // Each tick without success clears isChallengeMode; only the tick that completes the
            // goal sets it to true.
            GameManager.isChallengeMode = false;
        }
    }

    
    void ValidateScore()
    {
        // Shows the points still needed before checking: a target of 500 with a score of 480 reads
        // Score 20.
        timerTxt.text = "Score " + (_challanges[challengeLevel].taregetScore - GameManager.MainPlayer.Score) + string.Empty;

        if (GameManager.MainPlayer.Score >= _challanges[challengeLevel].taregetScore)
        {
            GameManager.MainPlayer.hideplayer();
            UIHandler.Instance.ShowPage(7);
            UIHandler.Instance.pagesInfo[2].fields[0].text = "Score : " + GameManager.MainPlayer.Score;
            UIHandler.Instance.pagesInfo[2].fields[1].text = "Kills : " + GameManager.MainPlayer.kills;
            UIHandler.Instance.pagesInfo[2].fields[2].text = "Coins : " + 200;

            StoreManager.AddCoins(200);
            CancelInvoke();


            challengeLevel++;
            PlayerPrefs.SetInt(GameEnums.challangesCompleted, challengeLevel);
            GameManager.isChallengeMode = true;
        }
        else
        {
            GameManager.isChallengeMode = false;
        }
    }

    void ValidateKills()
    {
        // Shows the kills still needed: 10 targets with 7 kills reads Destroy 3 Tanks.
        timerTxt.text = "Destroy " + (_challanges[challengeLevel].targetsToKill - GameManager.MainPlayer.kills) + " Tanks";

        if (GameManager.MainPlayer.kills >= _challanges[challengeLevel].targetsToKill)
        {

            GameManager.MainPlayer.hideplayer();
            UIHandler.Instance.ShowPage(7);
            UIHandler.Instance.pagesInfo[2].fields[0].text = "Score : " + GameManager.MainPlayer.Score;
            UIHandler.Instance.pagesInfo[2].fields[1].text = "Kills : " + GameManager.MainPlayer.kills;
            UIHandler.Instance.pagesInfo[2].fields[2].text = "Coins : " + 200;

            StoreManager.AddCoins(200);
            CancelInvoke();
            challengeLevel++;
            PlayerPrefs.SetInt(GameEnums.challangesCompleted, challengeLevel);

            GameManager.isChallengeMode = true;
        }
        else
        {
            GameManager.isChallengeMode = false;
        }
    }
}

[System.Serializable]
public class ChallangeData
{
    /// <summary>
    /// A value of 0 or less turns that goal off, and each positive field starts its own check.
    /// </summary>
    public int timeToSurvive, taregetScore, targetsToKill;
}
