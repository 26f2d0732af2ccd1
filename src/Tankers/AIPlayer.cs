/*
 * Drives a computer-controlled tank that starts on a random heading, turns toward whatever
 * transform it currently targets, and reacts to hits and nearby objects. Init rolls its cannon
 * strength, skin, upgrade and starting value, keeping strength at 10 when it spawns within 20
 * units of the main player. Collision and trigger handlers set the shared target field and switch
 * shooting on, and Update turns that target into a Direction every frame. Damage goes through
 * makeDamage, which calls Die when health reaches zero to credit a kill, request a replacement and
 * return the object to the pool.
 */
using System.Collections;
using DG.Tweening;
using Lean.Pool;
using UnityEngine;

namespace Tankers
{
  public class AIPlayer : BasePlayer
  {
    [SerializeField]
    private bool chasePlayer;
    public bool isAlwaysMove = true;
    private float _time2;
    private bool isPlayerTriggered;
    private AudioSource _audio;
    private float _interval2 = 4f;
    /// <summary>
    /// Picks a random whole-degree rotation about z and takes Direction from the resulting up
    /// vector, so tanks spread out in different directions.
    /// </summary>
    private void Awake()
    {
      this.transform.eulerAngles = new Vector3(0.0f, 0.0f, Random.Range(0, 360));
      this.Direction = this.transform.up;
    }

    public void Init()
    {
      // Tanks more than 20 units from the main player get a strength from 10 to 49, because the
      // int Random.Range excludes 50; nearer ones get the minimum of 10.
      if (Vector3.Distance(this.transform.position, GameManager.MainPlayer.transform.position) > 20)
        this._canonStrength = Random.Range(10, 50);
      else
        this._canonStrength = 10f;
      // Gives a skin index of 0 to 5 and an upgrade of 0 to 14, because the int Random.Range excludes
      // its upper bound.
      int skin = Random.Range(0, 6);
      int upgrade = Random.Range(0, 15);
      this.SetSkin(upgrade, skin);
      this.RefreshCanonType();
      this.canMove = true;
      // The value is at least 100 and below AiHandler's randMaxScore, since the int overload
      // excludes its upper bound.
      this.AssignValues(Random.Range(100, AiHandler.Instance.randMaxScore));
      this._audio = transform.GetComponentInChildren<AudioSource>();
    }
    
    public override void Update()
    {
      if (!this.isActive)
        return;
      if (this.Direction != Vector3.zero)
      {
        // Atan2 gives the heading of Direction in radians from +x, and Mathf.Rad2Deg converts it to
        // degrees. The extra 270 is there because the tank's forward is transform.up, which sits
        // 90 degrees from +x. For example, Direction (1,0) gives 0 + 270, which turns up to face
        // right.
        float angle = Mathf.Atan2(this.Direction.y, this.Direction.x) * Mathf.Rad2Deg;
        // The lerp factor scales with speed, so at speed 0.1 and 60 frames a second it is 1/60 * 6
        // = 0.1 per frame; Quaternion.Lerp clamps factors above 1, which snaps straight to the
        // heading.
        this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.Euler(0.0f, 0.0f, angle + 270f), Time.deltaTime * (this.speed * 60f));
      }
      base.Update();
      // Negating position minus target gives the unit vector from this tank toward the target,
      // which the turning step above uses on the next frame.
      if (this.target != null)
        this.Direction = -Vector3.Normalize(this.transform.position - this.target.position);
    }

    public override void OnCollisionEnter2D(Collision2D col2d)
    {
      base.OnCollisionEnter2D(col2d);
      if (col2d.transform.CompareTag("PlayerBullet"))
      {
        if (col2d.gameObject.GetComponent<Bullet>().master != null)
          this.target = col2d.gameObject.GetComponent<Bullet>().master.transform;
        this.EnableShooting(true);
        this.StartCoroutine(this.makeDamage(0.1f, true));
      }
      if (col2d.transform.CompareTag("Player"))
      {
        // Ramming the player counts as player damage, drops the target, and pushes both tanks 3
        // units along the player's Direction over half a second; killing this tank's tweens first
        // stops an older push from fighting the new one.
        this.StartCoroutine(this.makeDamage(0.8f, true));
        this.target = null;
        this.transform.DOKill(false);
        this.transform.DOMove(this.transform.position + col2d.gameObject.GetComponent<BasePlayer>().Direction * 3f, 0.5f);
        col2d.transform.DOMove(col2d.transform.position - col2d.gameObject.GetComponent<BasePlayer>().Direction * 3f, 0.5f);
      }
      if (col2d.transform.CompareTag("Opponent"))
      {
        this.transform.DOKill(false);
        this.transform.DOMove(this.transform.position + col2d.gameObject.GetComponent<BasePlayer>().Direction * 3f, 0.5f);
        col2d.transform.DOMove(col2d.transform.position - col2d.gameObject.GetComponent<BasePlayer>().Direction * 3f, 0.5f);
        this.target = null;
      }
      if (col2d.transform != null && col2d.transform.CompareTag("border"))
        this.ChangeDirectionRev();
      // Bullets from another tank make the bullet itself the target, and their damage is not
      // credited to the player.
      if (col2d.transform.CompareTag("OppBullet") && col2d.gameObject.GetComponent<Bullet>().master != this)
      {
        this.target = col2d.transform;
        this.EnableShooting(true);
        this.StartCoroutine(this.makeDamage(0.8f, false));
      }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
      if (col.CompareTag("Player") && !this.isPlayerTriggered)
      {
        // With more than one bullet the tank locks on and, when the roll is 26 to 49 out of 0 to
        // 49 (24 of 50 cases), stops shooting after 8 seconds; otherwise it only refills 20
        // bullets.
        if (this._bullets > 1)
        {
          this.target = col.transform;
          this.EnableShooting(true);
          if (Random.Range(0, 50) > 25)
            this.Invoke("DisableShooting", 8f);
          this.PlayShootingSound();
        }
        else
        {
          this._bullets += 20;
        }
      }
      if (col.CompareTag("Opponent"))
      {
        this.target = col.transform;
        this.EnableShooting(true);
        // Invoke finds the method by its string name, so renaming DisableShooting would break this
        // timer silently.
        this.Invoke("DisableShooting", 8f);
        if (this._bullets < 1) {
          this._bullets += 20;
        }
      }
      // Feed pickups become the target so the tank heads for them; any other tag leaves the target
      // as it was.
      if (!col.CompareTag("CanonFeed") && !col.CompareTag("BulletFeed"))
        return;
      this.target = col.transform;
    }

    public void RemoveTarget()
    {
      this.target = null;
    }

    public void DisableShooting()
    {
      this.EnableShooting(false);
      this.StopShootingSound();
    }

    private void Die(bool byplayer)
    {
      if (byplayer)
        GameManager.MainPlayer.kills = GameManager.MainPlayer.kills + 1;
      GameManager.Instance.StartCoroutine(GameManager.Instance.ShowAlert(0, this._name + " is eliminated"));
      AiHandler.Instance.StartCoroutine(AiHandler.Instance.CreateNewOne());
      HealthGenerator.instance.GenerateFeedIn(2, this.transform.position);
      LeanPool.Despawn(this.gameObject);
    }

    /// <summary>
    /// Each call removes 5 health, clamps it to 0..maxHealth and refreshes the bar; at a maxHealth
    /// of 100 the twentieth hit empties it and Die runs within that same call.
    /// </summary>
    private IEnumerator makeDamage(float delay = 2f, bool byplayer = false)
    {
      mainMat.DOBlendableColor(Color.red, 0.5f).From(true);
      this.health -= 5f;
      mainMat.DOBlendableColor(Color.red, 0.5f).From(true);
      this.health = Mathf.Clamp(this.health, 0.0f, this.maxHealth);
      this.progressBar.fillAmount = this.health / this.maxHealth;
      this._collider.enabled = true;
      if (this.health <= 0)
        this.Die(byplayer);
      yield return new WaitForSeconds(delay);
    }

        private void PlayShootingSound() {
        }

        private void StopShootingSound() {
        }

        private void RecoverSpeed()
        {
            // Doubles the current speed, so 0.1 becomes 0.2.
            this.speed = this.speed * 2f;
        }

        public void StopChasing() {
            this.chasePlayer = false;
        }
  }
}
