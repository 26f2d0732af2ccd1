/*
 * Drives the human-controlled tank. Awake registers it as Player.Instance and
 * GameManager.MainPlayer, loads its name, and applies its skin and name colour after a short
 * delay. Each active frame it turns toward the last joystick direction, switches movement and
 * motion sound, runs the BasePlayer update and regains health. Hits from opponent bullets or
 * opponents each cost 4 health, and reaching zero starts Die. Die hides the tank, fills the
 * results page, awards coins and destroys all AIs. The Score and coinsEarned setters save new
 * highs to PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
namespace Tankers
{
	public class Player : BasePlayer
	{
		public static Player Instance = null;
		[SerializeField]
		SpriteRenderer shadow;
		[SerializeField]
		public int kills;

		[SerializeField]
		bool AutoShooting = false;

		Vector3 startPos;
		bool isStarted ;
		bool isEneded;
		public LeftJoystick leftJoystick;
		Vector3 lastInput, input02;
		float regenTime;
		RaycastHit2D hit;
		RaycastHit2D[] fHits, sHits;
		public float val;

		//-------------------------------------------Start------------------------------------------
		void Awake()
		{
			Instance = this;
			GameManager.MainPlayer = this;
			leftJoystick.joystickStaysInFixedPosition = false;
			Score = 0;
			// "Name" is used when no profile name has been saved.
			_name = PlayerPrefs.GetString(GameEnums.ProfileName,"Name");
			myName.text = _name;
			// Skin setup is delayed by 0.01 s. The delayed call reads GameManager.bgindex, which
			// GameManager sets in its Start.
			Invoke ("SetPlayerSkin", 0.01f);
			kills = 0;
			_coins = coinsEarned;
		}
			
		void SetPlayerSkin()
		{
			Debug.Log ("Setplayerskin"+UpgradeHandler.selectedUpgrade + " type " + UpgradeHandler.selectedType);
			SetSkin (UpgradeHandler.selectedUpgrade, UpgradeHandler.selectedType);
			RefreshCanonType ();
			AssignValues (0);
			// Shooting turns on one second later, and only when the serialized AutoShooting flag
			// is set.
			Invoke ("AutoShooter", 1);


			// Background index 1 gets a white name; every other background gets a black one.
			if(GameManager.bgindex == 1)
			{
				myName.color = Color.white;
			}else
			{
				myName.color = Color.black;
			}
		}

		void AutoShooter()
		{
			if (AutoShooting)
				EnableShooting (true);
		}

		public override void OnCollisionEnter2D(Collision2D hit)
		{
			base.OnCollisionEnter2D  (hit);
			if(hit.transform.CompareTag ("OppBullet"))
			{
				// Each collision starts its own makeDamage, so every hit removes 4 health.
				// Opponent contact also plays clip 1.
				StartCoroutine (makeDamage(0.8f));
			}
			if(hit.transform.CompareTag ("Opponent"))
			{

				StartCoroutine (makeDamage (0.8f));
				SoundManager.obj.PlaySource2Clip (1,0);
			}
			if(hit.transform.CompareTag("Coin") && hit.transform)
			{
				// The collider is removed first so the same coin cannot be collected twice while
				// it flies toward the player. The static setter stores the +5.
				Destroy (hit.gameObject.GetComponent<Collider2D>());
				hit.gameObject.GetComponent<Coin>().StartCoroutine(hit.gameObject.GetComponent<Coin>().Attract(transform));
				coinsEarned += 5;
			}
		}
		public override void Update()
		{
			if (!isActive)
				return;
			
			if(leftJoystick.GetInputDirection()!= Vector3.zero)
			{
				// lastInput keeps the last non-zero direction, so the tank keeps facing it after
				// the stick is released.
				lastInput = leftJoystick.GetInputDirection();
				canMove = true;
					SoundManager.obj.PlayPlayerMotionSound();
			}else
			{
				canMove = false;
					SoundManager.obj.StopPlayerMotionSound();
			}

		// Atan2(x, y) measures from +y and is negated for Unity's z rotation, so transform.up
		// turns toward the input. For input (1,0) the angle is 90, z becomes -90 and up points
		// along +x. The Lerp by deltaTime*10 smooths the turn.
		base.transform.rotation = Quaternion.Lerp (base.transform.rotation,Quaternion.Euler(new Vector3(base.transform.eulerAngles.x,base.transform.eulerAngles.y,Mathf.Atan2(lastInput.x, lastInput.y) * Mathf.Rad2Deg* -1f)),Time.deltaTime*10);

			// Direction is set from the smoothed facing before base.Update runs.
			base.Direction = base.transform.up;

			base.Update ();
			regenTime += Time.deltaTime;
			// Regains 3 health every regenInterval seconds, which is 1, and never goes above
			// maxHealth.
			if(regenTime >= regenInterval && health < maxHealth)
			{
				regenTime = 0;
				health+=3;

				health = Mathf.Clamp (health, 0, maxHealth);
				// The bar shows health as a fraction of maxHealth.
				progressBar.fillAmount = health/maxHealth;
			}
		}

		void RayCheck()
		{
			// The forward and right rays each reach ten times the tank's x scale.
			fHits = Physics2D.RaycastAll(new Vector2( base.transform.position.x, base.transform.position.y), base.transform.up, base.transform.localScale.x*10,9);
			sHits = Physics2D.RaycastAll(new Vector2( base.transform.position.x, base.transform.position.y), base.transform.right, base.transform.localScale.x*10,9);
			Debug.DrawRay(new Vector2( base.transform.position.x, base.transform.position.y), -base.transform.right*(base.transform.localScale.x*10) , Color.green);
			Debug.DrawRay(new Vector2( base.transform.position.x, base.transform.position.y), base.transform.up*(base.transform.localScale.x*10) , Color.red);
			for(int a =0; a< fHits.Length; a++)
			{
				if(fHits[a].transform.CompareTag ("Opponent"))
				{
					// An opponent in front aims at the player and shoots for 4 s. Invoked calls
					// then clear its target and stop its shooting. If its bullets are below zero,
					// it gets 20 more.
					fHits [a].transform.GetComponentInParent<BasePlayer>().target = base.transform;
					fHits [a].transform.GetComponentInParent<BasePlayer>().Invoke ("RemoveTarget",4);
					fHits [a].transform.GetComponentInParent<BasePlayer>().EnableShooting(true);
					if( fHits[a].transform.GetComponentInParent<BasePlayer>()._bullets < 0)
					{
						fHits [a].transform.GetComponentInParent<BasePlayer>()._bullets += 20;
					}
					fHits [a].transform.GetComponentInParent<BasePlayer>().Invoke ("DisableShooting",4);
				}
			}

			for(int a =0; a< sHits.Length; a++)
			{
				if(sHits[a].transform.CompareTag ("Opponent"))
				{
				}
			}
		}
		//----------------------- CHecK  --------------------------
		public bool IsColliderEnable()
		{
			return _collider.enabled;
		}

		//-------------------------------------------Death------------------------------------------
		IEnumerator Die()
		{
			// Die turns off collision and every renderer at once and leaves an explosion copy. The
			// results wait one second.
			Debug.Log ("Player dead"+ GameManager.playsCount);
			SoundManager.obj.PlaySource3Clip (1,0," no char sound");
			_collider.enabled = false;
			GameObject explosionCopy = Instantiate(GameManager.Instance.explosion.gameObject , transform.position, Quaternion.identity);

			_body.enabled = false;
			topSkin.enabled = false;
			canonSkin.enabled =false;
			textCanvas.enabled = false;
			shadow.enabled = false;

			yield return new WaitForSeconds(1);
			UIHandler.Instance.ShowPage(1);
			Debug.Log (""+Score + " kills " + kills);
			// The results page and the reward use Score before it is reset. The coins awarded are
			// twice the score, so 12 points give 24.
			UIHandler.Instance.pagesInfo [1].fields [0].text = "Score : "+Score;
			UIHandler.Instance.pagesInfo [1].fields [1].text = "Kills : "+kills;
			UIHandler.Instance.pagesInfo [1].fields [2].text = "Coins : "+Score*2;
			StoreManager.AddCoins (Score *2,false);
			UIHandler.lastScore = Score;
			gameObject.SetActive (false);
			Destroy (explosionCopy);
			// Setting 0 goes through the Score setter, which leaves bestScore unchanged.
			Score = 0;

			AiHandler.Instance.DestroyAllAIs ();
			if(GameManager.playsCount%9==0)
			{

			}
		}
		/// <summary>
		/// Hides the tank and clears the AIs like Die, but without the explosion, results page or
		/// coin reward.
		/// </summary>
		public void hideplayer()
		{
			_collider.enabled = false;
			_body.enabled = false;
			topSkin.enabled = false;
			canonSkin.enabled =false;
			textCanvas.enabled = false;
			shadow.enabled = false;
			gameObject.SetActive (false);
			AiHandler.Instance.DestroyAllAIs ();
		}

		//-------------------------------------------Combat------------------------------------------
		IEnumerator makeDamage(float delay = 2)
		{
			mainMat.DOBlendableColor (Color.red, 0.5f).From (true);
			health -= 4 ;
			mainMat.DOBlendableColor (Color.red, 0.5f).From (true);
			health = Mathf.Clamp (health, 0, maxHealth);
			progressBar.fillAmount = health/maxHealth;
			if(health <= 0)
			{
				// The collider is switched off at once, so later collisions cannot start another
				// Die.
				_collider.enabled = false;
				StartCoroutine(Die());
			}
			yield return new WaitForSeconds(0);
		}


		public void Shoot()
		{
			// With no bullets, the warning coroutine runs on GameManager, which ignores it while a
			// warning is already shown.
			if(_bullets <= 0)
			{
				GameManager.Instance.StartCoroutine (GameManager.Instance.ShowBulletsWarning ());
				return;
			}
			// Every cannon fires once, and the shot sound plays once per call.
			for(int i = 0 ; i< canonRefs.Length ; i++)
			{
				canonRefs[i].generateBullet ();
			}
			SoundManager.obj.PlaySource3Clip (0,0," no char sound");
		}



		public override int Score {
			get {
				return base.Score;
			}
			set {
				base.Score = value;
				Debug.Log ("player score " + Score);
				// A new best is saved under "bestScore", which reads as 0 when nothing is stored.
				// It is also sent to AdManager when one exists.
				if (Score > PlayerPrefs.GetInt ("bestScore", 0)) {
					PlayerPrefs.SetInt ("bestScore", Score);
					if (AdManager.instance) {
						AdManager.instance.SubmitScore (Score);
					}
				}
			}
		}
		//--------------------------- Animation ------------------------------
		void DisableAnimation()
		{
		
		}

		public void StartShoot(bool action)
		{
			for(int i = 0 ; i< canonRefs.Length ; i++)
			{
				// Sets the automatic fire flag of each cannon to the given value.
				canonRefs[i].autoShooting = action;
			}
		}

		static int _coins;
		public static int coinsEarned {
			get {
				return _coins;
			}
			set {
				_coins = value;
				// Stored only when higher than the saved value, which reads as 50 when nothing is
				// stored. With 50 stored, setting 55 saves 55, but setting 40 keeps 50.
				if (_coins > PlayerPrefs.GetInt ("coinsEarned", 50)) {
					PlayerPrefs.SetInt ("coinsEarned", _coins);
				}
			}
		}
		float regenInterval = 1;
	}
}
