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
	/// Spawns three pickups that fly out from the area to random points within spread times 2 on
	/// each axis.
	/// </summary>
	public void GenerateFeedIn(int spread,Vector3 area)
	{
		for (int i = 0; i < 3; i++) {
			// Pickups come from the pool and go back to it after 10 seconds.
			GameObject obj = LeanPool.Spawn (health);
			obj.transform.position = GetRandomPosIn (area,spread*2);
			obj.transform.DOMove (area, 0.8f).From().SetEase (Ease.OutCirc);
			obj.transform.SetParent (transform);
			LeanPool.Despawn (obj, 10);
		}
	}

	Vector3 GetRandomPos()
	{
		return new Vector3 (Random.Range(Tankers.GameManager.bounderies[1],Tankers.GameManager.bounderies[0]),Random.Range(Tankers.GameManager.bounderies[3],Tankers.GameManager.bounderies[2]),0);
	}
	Vector3 GetRandomPosIn(Vector3 area,int spread)
	{
		// Points are kept in the plane z = 0, with a spread on each side of the area
		// centre.
		return new Vector3 (Random.Range(area[0]-spread,area[0] + spread),Random.Range(area[1]-spread,area[1] + spread),0);
	}
}
