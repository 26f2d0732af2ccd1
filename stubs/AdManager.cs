// Stand-in for AdManager, the game's door to the ad, leaderboard, rating and store services, which
// can't be had here: each call prints one line. The reward video plays through; the store answers
// unpaid and unlocks nothing.
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public enum PageType { Menu, LC, Upgrade, InGame }

    public static AdManager instance;

    void Awake()
    {
        instance = this;
    }

    public void RunActions(PageType page, int playsCount, int score) { Debug.Log("[AdManager] RunActions " + page + " plays " + playsCount + " score " + score); }
    public void SubmitScore(int score) { Debug.Log("[AdManager] SubmitScore " + score); }
    public void ShowLeaderBoards() { Debug.Log("[AdManager] ShowLeaderBoards"); }
    public void ShowRatePopUp() { Debug.Log("[AdManager] ShowRatePopUp"); }
    public void ShowToast(string text) { Debug.Log("[AdManager] Toast: " + text); }

    public void ShowRewardVideoWithCallback(Action<bool> callback)
    {
        Debug.Log("[AdManager] Reward video watched");
        callback(true);
    }

    public void BuyItem(int item, bool consumable, GameObject caller)
    {
        Debug.Log("[AdManager] BuyItem " + item + ": store not available, nothing bought");
    }
}
