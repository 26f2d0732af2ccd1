/*
 * Moves a fired bullet in a straight line and removes it after one second. On contact, it credits
 * its owner and removes itself.
 */
using UnityEngine;

namespace Tankers
{
    public class Bullet : MonoBehaviour
    {
        [HideInInspector]
        public BasePlayer master;
        public BulletType type;
        public Vector3 direction = Vector3.zero;
        public float speed = 0.2f;

        [SerializeField]
        private Rigidbody2D _rigidbody;

        private void OnEnable()
        {
            // Each enable schedules removal after one second, so a bullet's range is one second of
            // steps per frame.
            Invoke("DestroyMe", 1);
        }

        public void SetSkin()
        {
            // Needs master to be set first; Canon assigns it before calling this.
            GetComponent<SpriteRenderer>().sprite = master.bulletSkin;
        }

        private void OnCollisionEnter2D(Collision2D col2d)
        {
            if (col2d.transform == null)
            {
                return;
            }



            if (type == BulletType.opponent)
            {

                // An opponent bullet that hits the player gives its owner 5 points; hitting any
                // bullet just removes it.
                if (col2d.transform.CompareTag("Player"))
                {
                    if (master) master.Score += 5;
                    DestroyMe();
                }
                if (col2d.transform.CompareTag("PlayerBullet") || col2d.transform.CompareTag("OppBullet"))
                {
                    DestroyMe();
                }

            }
            else if (type == BulletType.player)
            {

                if (col2d.transform.CompareTag("Opponent"))
                {
                    if (master) master.Score += 5;
                    DestroyMe();
                }

                // Player bullets pass through other player bullets; only opponent bullets stop
                // them.
                if (col2d.transform.CompareTag("OppBullet"))
                {
                    DestroyMe();
                }

            }

        }

        public void DestroyMe()
        {
            Destroy(gameObject);
        }

        private void Update()
        {
            // The step is per frame and not scaled by the frame time.
            transform.position += direction * speed;
        }

    }

    public enum BulletType
    {
        player,
        opponent
    }
}
