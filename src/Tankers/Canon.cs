/*
 * Fires bullets from a tank's cannon at fixed intervals and spends the owner's ammo, which is kept
 * in BasePlayer._bullets.
 */
using UnityEngine;

namespace Tankers
{
    public class Canon : MonoBehaviour
    {
        [SerializeField]
        private BasePlayer player;

        /// <summary>
        /// Local copy of the owner's ammo; AssignBullets re-reads it and generateBullet writes it
        /// back.
        /// </summary>
        private int bulletsHave = 0;

        [SerializeField]
        private Bullet bullet;
        private float sec;
        private bool isAi = true;

        public bool autoShooting = true;

        /// <summary>
        /// 0.2 seconds between shots, so up to five shots per second.
        /// </summary>
        private float bulletIntervalToCreate = 0.2f;
        private void Start()
        {
            AssignBullets();

            if (player.GetComponent<BasePlayer>() != null)
            {
                autoShooting = false;
            }



            if (player.GetComponent<Player>())
            {
                isAi = false;
            }
        }

        public void AssignBullets()
        {
            bulletsHave = player._bullets;
        }

        private void Update()
        {
            if (!autoShooting)
                return;
            // The timer only advances while the owner has ammo, so an empty tank stops firing.
            if (player._bullets > 0)
            {
                sec += Time.deltaTime;
            }
            // Firing also pauses while the main player is inactive, for AI and player cannons
            // alike.
            if (sec >= bulletIntervalToCreate && GameManager.MainPlayer.isActive)
            {

                sec = 0;
                generateBullet();
            }
        }

        public void generateBullet()
        {
            // Spawns the bullet two units ahead along the barrel, with a speed taken from the
            // owner's upgrade tier.
            Bullet newBullet = Instantiate(bullet, transform.position + (transform.up * 2), transform.rotation);
            newBullet.speed = UpgradeHandler.Instance.upgrades[player.upgradeIndex].bulletSpeed;

            newBullet.master = player;
            newBullet.SetSkin();
            newBullet.direction = transform.up;

            // Takes one from the owner's count and stops at 0: 50 becomes 49, and 0 stays 0.
            bulletsHave = player._bullets - 1;
            bulletsHave = Mathf.Clamp(bulletsHave, 0, 100000);
            player._bullets = bulletsHave;
        }
    }
}
