using UnityEngine;
using Lean.Pool;
using DG.Tweening;

public class HealthGenerator : MonoBehaviour 
{
	public static HealthGenerator instance;
	[SerializeField]
	GameObject health;
	// Use this for initialization
	void Start () {
		instance = this;
	}

	/// <summary>
	/// Spawns three pickups that fly out from the area to random points within score times 2 on
	/// each axis.
	/// </summary>
	public void GenerateFeedIn(int score,Vector3 area)
	{
		for (int i = 0; i < 3; i++) {
			// Pickups come from the pool and go back to it after 10 seconds.
			GameObject obj = LeanPool.Spawn (health);
			obj.transform.position = GetRandomPosIn (area,score*2);
			obj.transform.DOMove (area, 0.8f).From().SetEase (Ease.OutCirc);
			obj.transform.SetParent (transform);
			LeanPool.Despawn (obj, 10);
		}
	}

	Vector3 GetRandomPos()
	{
		return new Vector3 (Random.Range(Tankers.GameManager.bounderies[1],Tankers.GameManager.bounderies[0]),Random.Range(Tankers.GameManager.bounderies[3],Tankers.GameManager.bounderies[2]),0);
	}
	Vector3 GetRandomPosIn(Vector3 area,int score)
	{
		// Points are kept in the plane z = 0, with a spread of score on each side of the area
		// centre.
		return new Vector3 (Random.Range(area[0]-score,area[0] + score),Random.Range(area[1]-score,area[1] + score),0);
	}
}
