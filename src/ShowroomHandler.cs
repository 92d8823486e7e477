/*
 * Instance caches the first ShowroomHandler on an active object, searching again while the cache
 * is null or destroyed.
 */
using UnityEngine;

public class ShowroomHandler : MonoBehaviour {
	private static ShowroomHandler _Instance;
	public GameObject notEnoughCoins;

	public  static ShowroomHandler Instance{
		get{
			if (_Instance == null) {
				_Instance = FindObjectOfType <ShowroomHandler>();
			}
			return _Instance;
		}
	}
}
