/*
 * Shared tank behaviour: movement along Direction, clamping to the bounds, skins, cannon tiers and
 * pickups. Skins and health come from UpgradeHandler tables indexed by upgradeIndex and skinIndex,
 * so SetSkin must run before the body animation or the cannon skin has sprites to use. Pickups
 * arriving through OnCollisionEnter2D raise ammo, cannon strength or health. Cannon strength sets
 * canSkinIndex, which chooses both the cannon sprite and the active child cannon in canonsHave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Tankers
{
    public class BasePlayer : MonoBehaviour
    {

        [HideInInspector]
        public Vector3 Direction = Vector3.up;

        [SerializeField]
        public float speed = 0.2f;
        public bool isActive = true;

        [HideInInspector]
        public Transform canon;

        /// <summary>
        /// Indexed by canSkinIndex, which reaches 5 at a strength of 60, so six entries are needed
        /// to cover every tier.
        /// </summary>
        public Transform[] canonsHave;
        /// <summary>
        /// Filled only by RefreshCanonType in this class; the ammo refresh and EnableShooting loop
        /// over it.
        /// </summary>
        protected Canon[] canonRefs;
        [HideInInspector]
        public Transform target;

        public int _score = 0;
        public int _bullets = 50;
        /// <summary>
        /// Starts at 10, and each cannon pickup adds 2, so five pickups reach the first tier at 20.
        /// </summary>
        public float _canonStrength = 10;

        [HideInInspector]
        public float health = 100;
        [HideInInspector]
        public float maxHealth = 100;
        public Text myName;

        public string _name = string.Empty;

        SpriteRenderer mainRenderer;
        protected Material mainMat;
        [SerializeField]
        protected Canvas textCanvas;
        private float _interval = 4;
        protected BoxCollider2D _collider;
        protected BoxCollider2D _trigger;
        protected Rigidbody2D _rigidbody;
        [SerializeField]
        private ParticleSystem[] effects;

        [SerializeField]
        protected SpriteRenderer _body;
        [SerializeField]
        protected SpriteRenderer topSkin;
        [SerializeField]
        protected SpriteRenderer canonSkin;

        /// <summary>
        /// Two body frames that Update alternates while the tank moves; SetSkin fills them.
        /// </summary>
        private Sprite[] tankSkinLoop = new Sprite[2];    
        public Sprite bulletSkin;

        public int skinIndex = 0;
        public int upgradeIndex = 0;

        /// <summary>
        /// Current cannon tier, from 0 to 5; it only rises and never falls back.
        /// </summary>
        protected int canSkinIndex=0;

        [SerializeField]
        protected bool canMove = false;


        protected bool movebackwards = false;
        private float _time;
        private bool skinchange;
        private float _val;


        /// <summary>
        /// Starts at three times speed in pushBack and shrinks by the elapsed time each frame while
        /// the tank moves backwards.
        /// </summary>
        private float reverseSpeed;

        [SerializeField]
        public Image progressBar;

        #region Initialization

        void Start()
        {
            SetSpeed = speed;
            _collider = GetComponent<BoxCollider2D>();
            _trigger = transform.GetChild(0).GetComponent<BoxCollider2D>();
            mainRenderer = GetComponentInChildren<SpriteRenderer>();
            mainMat = mainRenderer.material;
            _rigidbody = GetComponent<Rigidbody2D>();

            // Only tanks with a Player component load their health in Start.
            if (GetComponent<Player>())
            {
                AssignValues();
            }
        }

        protected void AssignValues(int _score = 0)
        {

            // Health comes from the upgrade tier, so upgradeIndex must be set before this runs;
            // the bar starts full.
            maxHealth = UpgradeHandler.Instance.upgrades[upgradeIndex].health;
            health = maxHealth;
            progressBar.fillAmount = health / maxHealth;


            Score = _score;
        }


        public void SetSkin(int upgrade, int skin)
        {
            skinIndex = skin;
            upgradeIndex = upgrade;
            // Both frames come from the chosen body of the upgrade tier, so skin must be a valid
            // index into both bodies and topSkins.
            tankSkinLoop[0] = UpgradeHandler.Instance.skinUpgrades[upgradeIndex].bodies[skinIndex].bodySkins[0];
            tankSkinLoop[1] = UpgradeHandler.Instance.skinUpgrades[upgradeIndex].bodies[skinIndex].bodySkins[1];
            bulletSkin = UpgradeHandler.Instance.skinUpgrades[upgradeIndex].bulletSkin;
            _body.sprite = tankSkinLoop[0];
            topSkin.sprite = UpgradeHandler.Instance.skinUpgrades[upgradeIndex].topSkins[skinIndex];
            SetCanonSkin();
        }

        void SetCanonSkin()
        {
            // The checks fall through in order, so if strength jumps from 18 to 42 the tier goes
            // from 0 to 3 and the effect plays three times; only the player also hears the sound
            // each time.
            if (_canonStrength >= 20 && canSkinIndex < 1)
            {
                canSkinIndex = 1;
                effects[0].Play();
                if (GetComponent<Player>())
                {
                    SoundManager.obj.PlaySource4Clip(0,0);
                }

            }
            if (_canonStrength >= 30 && canSkinIndex < 2)
            {
                canSkinIndex = 2;
                effects[0].Play();
                if (GetComponent<Player>())
                {
                    SoundManager.obj.PlaySource4Clip(0, 0);
                }
            }
            if (_canonStrength >= 40 && canSkinIndex < 3)
            {
                canSkinIndex = 3;
                effects[0].Play();
                if (GetComponent<Player>())
                {
                    SoundManager.obj.PlaySource4Clip(0, 0);
                }
            }
            if (_canonStrength >= 50 && canSkinIndex < 4)
            {
                canSkinIndex = 4;
                effects[0].Play();
                if (GetComponent<Player>())
                {
                    SoundManager.obj.PlaySource4Clip(0, 0);
                }
            }
            if (_canonStrength >= 60 && canSkinIndex < 5)
            {
                canSkinIndex = 5;
                effects[0].Play();
                if (GetComponent<Player>())
                {
                    SoundManager.obj.PlaySource4Clip(0, 0);
                }
            }

            // Runs even when no tier changed, so SetSkin always refreshes the cannon sprite for
            // the current tier.
            canonSkin.sprite = UpgradeHandler.Instance.skinUpgrades[upgradeIndex].canonSkins[canSkinIndex];
        }

        public void SetSkinHide(bool hide)
        {
            Color color = _body.color;

            if (hide)
            {
                color.a = 0.5f;
            }
            else
            {
                color.a = 1;
            }

            _body.color = color;
        }

   

        protected void RefreshCanonType()
        {
            foreach (Transform t in canonsHave)
            {
                t.gameObject.SetActive(false);

            }
            // canSkinIndex chooses the child cannon, so SetCanonSkin must run first to update the
            // tier.
            canon = canonsHave[canSkinIndex];
            canon.gameObject.SetActive(true);
            canonRefs = canon.GetComponentsInChildren<Canon>();

        }

        IEnumerator Attract(Transform tr)
        {
            float i = 0;

            while (i < 0.25f)
            {
                if (tr == null)
                    yield break;
                tr.position = Vector3.Lerp(tr.position, transform.position, i);

                yield return 0;
                i += Time.deltaTime * 0.6f;
            }

            Destroy(tr.gameObject);
        }

        public virtual void OnCollisionEnter2D(Collision2D col2d)
        {
            if (col2d.transform == null)
            {
                return;
            }

            if (col2d.transform.CompareTag("BulletFeed"))
            {
                if (col2d.transform)
                {
                    // The pickup flies into the tank and then destroys itself; turning off its
                    // collider stops a second contact from counting it again.
                    col2d.gameObject.GetComponent<Feed>().StartCoroutine(col2d.gameObject.GetComponent<Feed>().Attract(transform));
                    col2d.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                }
                _bullets += 10;
                if (GetComponent<Player>())
                {
                    SoundManager.obj.PlaySource2Clip(7, 0);
                }
                foreach (Canon refs in canonRefs)
                {

                    // Each cannon keeps a copy of the ammo count, so it is re-read after a refill.
                    refs.AssignBullets();
                }
            }
            if (col2d.transform.CompareTag("CanonFeed"))
            {
                if (col2d.transform)
                {
                    col2d.gameObject.GetComponent<Feed>().StartCoroutine(col2d.gameObject.GetComponent<Feed>().Attract(transform));
                    col2d.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                }
                // Two points per pickup; the tier and the active cannon are then recomputed from
                // the new strength.
                _canonStrength += 2;

                SetCanonSkin();
                RefreshCanonType();
                if (GetComponent<Player>())
                {
                    SoundManager.obj.PlaySource2Clip(7, 0);
                }
            }

            if (col2d.transform.CompareTag("Health"))
            {
                health += 5;
                // Clamped, so a pickup at 98 of 100 health leaves it at 100, not 103.
                health = Mathf.Clamp(health, 0, maxHealth);
                progressBar.fillAmount = health / maxHealth;
                // Health pickups go back to the Lean pool instead of being destroyed.
                Lean.Pool.LeanPool.Despawn(col2d.gameObject);
                if (GetComponent<Player>())
                {
                    SoundManager.obj.PlaySource2Clip(7, 0);
                }
            }
        }

        public float SetSpeed
        {
            get
            {
                return speed;
            }
            set
            {
                speed = value;
            }
        }

        /// <summary>
        /// Turns off collisions for delay seconds (2 by default) on the tank's own box colliders
        /// and those of its children.
        /// </summary>
        public IEnumerator DiactiveAndActive(float delay = 2)
        {
            BoxCollider2D[] cols = GetComponentsInChildren<BoxCollider2D>();
            foreach (BoxCollider2D col in cols)
            {
                col.enabled = false;
            }

            yield return new WaitForSeconds(delay);

            foreach (BoxCollider2D col in cols)
            {
                col.enabled = true;
            }

        }
        #endregion

        #region Movement
        /// <summary>
        /// Scales the tank by adding or subtracting an amount per axis.
        /// </summary>
        protected void Grow(Vector3 val)
        {
            transform.localScale += val;
        }
        protected void Reduce(Vector3 val)
        {
            transform.localScale -= val;
        }
        public virtual void Update()
        {
            if (!isActive)
                return;

            // Forward motion keeps a constant speed, while backward motion slows down. With speed
            // 0.2 it starts at 0.6 per frame and drops by the frame time until pushBack ends it
            // after 0.2 seconds.
            if (canMove)
            {
                if (!movebackwards)
                {
                    _rigidbody.transform.position += Direction * speed;
                }
                else
                {
                    reverseSpeed -= Time.deltaTime;
                    _rigidbody.transform.position -= Direction * reverseSpeed;
                }
            }

            CheckBounderies();

            // Resets the name canvas to world rotation every frame, so its text stays upright
            // while the tank turns.
            textCanvas.transform.rotation = Quaternion.identity;

            // _interval / 20 is 0.2, and three quarters of that is 0.15. Whenever _time modulo 0.2
            // is at most 0.15 while the tank moves, the body switches to the other frame.
            if (_time % ((_interval / 20)) <= (_interval / 20) * 3 / 4 && canMove)
            {
                skinchange = !skinchange;

                if (skinchange)
                {
                    _body.sprite = tankSkinLoop[0];
                }
                else
                {
                    _body.sprite = tankSkinLoop[1];
                }
            }
        }

        protected IEnumerator pushBack(bool stopAfter = false)
        {
            // Ignored while a push is running, so overlapping hits don't restart the reverse
            // motion.
            if (movebackwards)
            {
                yield break;
            }


            movebackwards = true;
            reverseSpeed = speed * 3;
            yield return new WaitForSeconds(0.2f);
            movebackwards = false;
            ChangeDirectionRev();
            // After the push, canMove takes the stopAfter value, so the default of false leaves
            // the tank standing still.
            canMove = stopAfter;
        }

        public void ChangeDirectionRev()
        {
            Direction = -transform.up;
        }

        public void EnableShooting(bool action)
        {
            // Turns auto-fire on or off for each cannon of the active tier only.
            foreach (Canon refs in canonRefs)
            {
                refs.autoShooting = action;
            }
        }

        private void CheckBounderies()
        {
            Vector3 pos = transform.position;
            // bounderies holds max x, min x, max y and min y at indexes 0 to 3, which matches the
            // min, max order of Mathf.Clamp.
            pos.x = Mathf.Clamp(pos.x, GameManager.bounderies[1], GameManager.bounderies[0]);
            pos.y = Mathf.Clamp(pos.y, GameManager.bounderies[3], GameManager.bounderies[2]);

            _rigidbody.transform.position = pos;
        }
        #endregion
        /// <summary>
        /// Virtual so that subclasses can override it; Bullet adds 5 per hit through this property.
        /// </summary>
        public virtual int Score { get { return _score; } set { _score = value; } }
    }
}
