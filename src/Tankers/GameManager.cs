/*
 * Runs the match screen. At Start it measures the play area from the background and main player
 * scales, picks a random background material and counts the play. Every frame it updates the
 * bullet count and cannon bar. On a timer it rebuilds the list of the main player plus the live
 * AIs, and setPlayersLB sorts that list by score and fills the leaderboard rows one at a time.
 * Static fields share the main player, the area bounds and the mode flags with other classes.
 * Player.Awake sets MainPlayer, and Start needs it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Tankers
{
	/// <summary>
	/// Game manager : handle all game play functionality 
	/// </summary>
	public class GameManager : MonoBehaviour
	{
		public static int playsCount;
		public GameObject background;
		public Image canonLvlProgress;
		[SerializeField]
		Material[] bgmats;
		public ParticleSystem explosion;
		public Text[] playerProps;	//0 - bullets
		public int rank = 4;
		[SerializeField]
		GameObject Alert, bulletsWarning;
		Vector3 alertOrgPos;
		[SerializeField]
		Sprite[] AlertImgs;

		bool isAvail = true,isWarninhAvail = true;

		/// <summary>
		/// Filled by MeasureBoundaries as [max x, min x, max y, min y]; HealthGenerator draws
		/// random points with Random.Range(bounderies[1], bounderies[0]) and likewise for y.
		/// </summary>
		public static float[] bounderies;
		static GameManager instance;
		public static Player MainPlayer;
		public static bool isOnline = false, isChallengeMode;

		public static GameManager Instance
		{
			get
			{
				return instance;
			}

			set
			{
				instance = value;
			}
		}


		void Awake()
		{
			instance = this;
		}
		Vector3 playerStatOrgPos;

		public static int bgindex;
		void Start()
		{
			MeasureBoundaries();
			allPlayersList.Add(MainPlayer);
							playerStatOrgPos = playerStat.transform.position;
			Alert.SetActive(false);
			alertOrgPos = Alert.transform.position;

			bulletsWarning.SetActive(false);

			// The int Random.Range excludes its upper bound, so the index stays within 0 to
			// Length-1. Player reads bgindex to choose its name colour.
			bgindex = Random.Range(0,bgmats.Length);
			background.GetComponent<MeshRenderer>().material =  bgmats[bgindex];
			playsCount++;
				// Before the first leaderboard pass rank is still 4, so this shows "5. name :
				// score".
				playerStat.text = (rank +1)+". " +MainPlayer._name + " : " + MainPlayer.Score;
		}

		public void MeasureBoundaries()
		{
			// Example: a background x scale of 20 and a player x scale of 1 give 10 - 0.5 = 9.5
			// for the right edge and -10 + 1.5 = -8.5 for the left edge.
			bounderies = new float[]{background.transform.localScale.x/2 - (MainPlayer.transform.localScale.x/2),
				-background.transform.localScale.x/2 + (MainPlayer.transform.localScale.x +0.5f),
				background.transform.localScale.y/2 - (MainPlayer.transform.localScale.y/2),
				-background.transform.localScale.y/2 + (MainPlayer.transform.localScale.y+0.5f) };
		}

		float sec;
		float Interval = 0.5f;
		public List<BasePlayer> allPlayersList;
		public Text playerStat;
		public List<Text> playerStatsList;
		void Update()
		{

			sec += Time.deltaTime;
			// The first refresh comes after 0.5 s. Interval is then set to 2, so later refreshes
			// come every 2 s. Nothing refreshes while MainPlayer is missing or destroyed.
			if(sec >= Interval && MainPlayer){
				sec = 0;
				// Each pass builds a fresh list, so AIs that are now null drop out of the ranking.
				allPlayersList = new List<BasePlayer>();
				allPlayersList.Add (MainPlayer);

				for(int i =0; i< AiHandler.Instance.ais.Count; i++)
				{
					if(AiHandler.Instance.ais[i]!= null){
						allPlayersList.Add (AiHandler.Instance.ais[i]);
						StartCoroutine(  setPlayersLB());
					}
				}
			
				Interval = 2;
			}
			if(Input.GetKeyDown(KeyCode.Alpha1))
			{
				Debug.Log ("_____________"+GetRandomValue ());
			}

			playerProps[0].text = ""+MainPlayer._bullets;
			// The bar is full when _canonStrength reaches 60.
			canonLvlProgress.fillAmount = MainPlayer._canonStrength / 60;
		}

		/// <summary>
		/// Weighted pick: rand up to 0.8 gives 0 to 5, above 0.8 up to 0.9 gives 6 to 8, and above
		/// 0.9 gives 9 or 10. For example, rand 0.85 returns 6, 7 or 8.
		/// </summary>
		public static int GetRandomValue()
		{
			float rand = Random.value;
			Debug.Log ("_____________"+rand);
			if(rand <= 0.8f)
				return Random.Range (0,6);
			else if(rand > 0.8f && rand <= 0.9f)
				return Random.Range (6,9);
			else
				return Random.Range (9,11);
		}

		/// <summary>
		/// Exchange sort, highest score first. Each later entry with a higher score is swapped into
		/// slot a. Rows are then revealed 0.3 s apart.
		/// </summary>
		public IEnumerator setPlayersLB()
		{
			//sorted
			for(int a = 0 ; a< allPlayersList.Count ; a++)
			{
				for(int b = a + 1 ; b< allPlayersList.Count ; b++)
				{
					int fScore = 0,sScore = 0;
					BasePlayer tempPlayer = null;
					fScore = allPlayersList[a].Score;
					sScore = allPlayersList[b].Score;
					if(sScore > fScore)
					{
						tempPlayer = allPlayersList[a];
						allPlayersList[a] = allPlayersList[b];
						allPlayersList[b] = tempPlayer; 
					}

				}
			}

			// If the main player is not found within the shown rows, rank stays 4.
			rank  =4;
			for(int i = 0; i< allPlayersList.Count; i++)
			{

				yield return new WaitForSeconds(0.3f);
				// Only as many rows are filled as both lists have entries; extra players get no
				// row.
				if(i < allPlayersList.Count &&  i< playerStatsList.Count){
					playerStatsList[i].gameObject.SetActive(true);
					// The Player component marks the main player's row, and its zero-based index
					// becomes rank.
					if(allPlayersList[i].GetComponent<Player>())
					{
						playerStatsList[i].text = (i+1)+". " +AiHandler.aiNames[30] + " : " + allPlayersList[i].Score; 
							rank = i;
					}
					playerStatsList[i].text = (i+1)+". " +allPlayersList[i]._name;
					playerStatsList[i].text =playerStatsList[i].text + " : " + allPlayersList[i].Score;
				}
			}

			if(rank <= 3)
			{
					playerStat.text = (rank +1)+". " +MainPlayer._name + " : " + MainPlayer.Score;
			
			}else
			{
				playerStat.text = (rank +1)+". " +MainPlayer._name + " : " + MainPlayer.Score;
			}
		}

		public static bool isNetActive = true;

		/// <summary>
		/// isAvail lets only one alert run. Calls made during its 1.5 s are dropped, even when it
		/// is not online and nothing is shown. _type indexes AlertImgs, and type 0 plays clip 8
		/// while other types play clip 9.
		/// </summary>
		public IEnumerator ShowAlert(int _type , string str)
		{
			if(!isAvail)
				yield break;
			
			// Stops a previous slide and resets the position, so the alert does not start from a
			// half-moved spot.
			Alert.transform.DOKill();
			Alert.transform.position = alertOrgPos;
			isAvail = false;
			if(isOnline){
				Alert.SetActive(true);
				// From() starts the alert 10 units along this object's left and slides it back to
				// its original place in 0.6 s.
				Alert.transform.DOMove(Alert.transform.position - transform.right*10f,0.6f).From();
				Alert.GetComponent<Image>().sprite = AlertImgs[_type];
				Alert.GetComponentInChildren<Text>().text = str;
				if(_type == 0)
				{
					SoundManager.obj.PlaySource2Clip(8,0);
				}else
				{
					SoundManager.obj.PlaySource2Clip(9,0);
				}
			}
			yield return new WaitForSeconds(1.5f);
			isAvail = true;
			Alert.SetActive(false);
		}

		public IEnumerator ShowBulletsWarning()
		{
			// A warning that is already showing is not restarted. One run fades in over 1 s, fades
			// out over 0.5 s from the 2 s mark and hides at 4 s.
			if(bulletsWarning.activeSelf)
				yield break;
			bulletsWarning.SetActive(true);
			bulletsWarning.GetComponent<CanvasGroup>().alpha= 0;
			bulletsWarning.GetComponent<CanvasGroup>().DOFade(1,1);
			yield return new WaitForSeconds(2);
			bulletsWarning.GetComponent<CanvasGroup>().DOFade(0,0.5f);
			yield return new WaitForSeconds(2);

			bulletsWarning.SetActive(false);


		}


		public void Shoot(bool action)
		{
			MainPlayer.Shoot ();
		}
	}
}
