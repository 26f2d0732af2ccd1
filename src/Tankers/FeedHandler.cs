/*
 * Scatters pickups at random spots inside the game bounds as children of this object, once after
 * half a second and then every two seconds.
 */
using UnityEngine;
using DG.Tweening;

namespace Tankers
{
    public class FeedHandler : MonoBehaviour
    {
        public static FeedHandler Instance;
        [SerializeField]
        private GameObject feed;

        [SerializeField]
        private Color[] randomColors;
        public Sprite[] skins;

        [SerializeField]
        private int maxCount = 10;

        [SerializeField]
        private int maxFeeds = 20;

        void Start()
        {
            Invoke("GenerateFeed", 0.5f);

            // Overrides the inspector value, so each wave spawns five pickups.
            maxCount = 5;
            InvokeRepeating("GenerateFeed", 1, 2);

        }

        void GenerateFeed()
        {
            Feed[] feeds = GetComponentsInChildren<Feed>();

            // The cap is checked before a wave, so with 20 children a wave still spawns and the
            // total can reach 25.
            if (feeds.Length > maxFeeds)
                return;

            for (int i = 0; i < maxCount; i++)
            {
                GameObject instance = Instantiate(feed);

                instance.transform.position = GetRandomPos();
                // GenerateFeed counts the pickups parented here.
                instance.transform.SetParent(transform);
            }
        }

        Vector3 GetRandomPos()
        {
            return new Vector3(Random.Range(GameManager.bounderies[1], GameManager.bounderies[0]),
                                Random.Range(GameManager.bounderies[3], GameManager.bounderies[2]),
                                0);
        }

        void Update()
        {



        }
    }

}
