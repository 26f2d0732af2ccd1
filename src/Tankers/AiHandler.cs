using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lean.Pool;

namespace Tankers
{
    /// <summary>
    /// Spawns the opponent tanks when the arena opens, replaces eliminated ones and clears them
    /// when the round ends.
    /// </summary>
    public class AiHandler : MonoBehaviour
    {
        public static AiHandler Instance;

        /// <summary>
        /// Opponent names; index 30 is the player's "You", which the leaderboard reads, so
        /// opponents draw from the ones before it.
        /// </summary>
        public static string[] aiNames = new string[]{
            "Rusty", "Blaze", "Nova", "Havoc", "Tusk", "Viper", "Dozer", "Ember", "Brick", "Comet",
            "Rook", "Gale", "Spike", "Onyx", "Rumble", "Flint", "Astra", "Bolt", "Crusher", "Dune",
            "Echo", "Fang", "Grit", "Hex", "Iron", "Jolt", "Krait", "Lynx", "Mauler", "Nitro",
            "You" };

        public int randMaxScore = 200;
        public List<AIPlayer> ais;

        [SerializeField]
        private GameObject opponent;
        [SerializeField]
        private int opponentsCount = 5;
        [SerializeField]
        private float respawnDelay = 2;

        void Awake()
        {
            Instance = this;
        }

        IEnumerator Start()
        {
            // GameManager measures the arena in its Start, so spawning waits one frame.
            yield return null;
            for (int i = 0; i < opponentsCount; i++)
            {
                SpawnOne();
            }
        }

        void SpawnOne()
        {
            AIPlayer ai = LeanPool.Spawn(opponent).GetComponent<AIPlayer>();
            ai.transform.position = new Vector3(Random.Range(GameManager.bounderies[1], GameManager.bounderies[0]),
                                                Random.Range(GameManager.bounderies[3], GameManager.bounderies[2]), 0);
            ai._name = aiNames[Random.Range(0, aiNames.Length - 1)];
            ai.myName.text = ai._name;
            ai.Init();
            ais.Add(ai);
        }

        public IEnumerator CreateNewOne()
        {
            yield return new WaitForSeconds(respawnDelay);
            // The eliminated tank is despawned after this starts, so it is dropped after the wait.
            ais.RemoveAll(ai => ai == null || !ai.gameObject.activeSelf);
            SpawnOne();
        }

        public void DestroyAllAIs()
        {
            foreach (AIPlayer ai in ais)
            {
                if (ai != null)
                {
                    LeanPool.Despawn(ai.gameObject);
                }
            }
            ais.Clear();
        }
    }
}
