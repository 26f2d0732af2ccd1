/*
 * Keeps a text label showing the coin balance, and listens to the StoreManager update event only
 * while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WordWiz
{
    public class CoinsStatus : MonoBehaviour
    {

        public Text txt;

        private void OnEnable()
        {
            StoreManager.coinsUpdatedEvent += updateCoins;
            if (txt == null)
                txt = GetComponentInChildren<Text>();

            // Shows the balance right away instead of waiting for the next event.
            txt.text = StoreManager.GetCoins().ToString();
        }

        private void updateCoins()
        {
            if (txt)
                txt.text = StoreManager.GetCoins().ToString();

        }

        private void OnDisable()
        {
            StoreManager.coinsUpdatedEvent -= updateCoins;
        }

    }
}
