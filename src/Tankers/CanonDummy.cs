/*
 * Stand-alone turret that fires along its up axis every half second until its 500 built-in shots
 * run out.
 */
using UnityEngine;

namespace Tankers
{
    public class CanonDummy : MonoBehaviour
    {
        /// <summary>
        /// 500 shots at 0.5 seconds each last 250 seconds of auto-fire.
        /// </summary>
        private int bulletsHave = 500;

        [SerializeField]
        private Bullet bullet;
        private float sec;
        [SerializeField]
        private Sprite skin;

        private bool isAi = true;

        public bool autoShooting = true;

        private float bulletIntervalToCreate = 0.5f;
        private void Start()
        {

        }

        private void Update()
        {
            if (!autoShooting)
                return;

            if (bulletsHave > 0)
            {
                sec += Time.deltaTime;
            }
            // Unlike Canon, firing here does not wait for the main player to be active.
            if (sec >= bulletIntervalToCreate)
            {

                sec = 0;
                generateBullet();
            }
        }

        public void generateBullet()
        {
            // Bullets from here have no master, so their hits score for no one.
            Bullet newBullet = Instantiate(bullet, transform.position + (transform.up * 2), transform.rotation);
            newBullet.direction = transform.up;
            // The sprite is set directly because Bullet.SetSkin would need a master.
            newBullet.GetComponent<SpriteRenderer>().sprite = skin;

            bulletsHave--;
            bulletsHave = Mathf.Clamp(bulletsHave, 0, 100000);
        }

    }
}
