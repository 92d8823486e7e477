/*
 * Instance caches the first VehicleList on an active object, searching again once the cached one
 * is destroyed.
 */
using UnityEngine;

public class VehicleList : MonoBehaviour {
	private static VehicleList _Instance;
	public GameObject[] playerCars;

	public  static VehicleList Instance{
		get{
			if (_Instance == null) {
				_Instance = FindObjectOfType <VehicleList>();
			}
			return _Instance;
		}
	}
}
