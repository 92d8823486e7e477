using UnityEngine;

/// <summary>
/// The spawn point of a stage: puts the car chosen in the showroom here. ResetCar brings it back.
/// </summary>
public class SceneVehicleSpawner : MonoBehaviour {

	void Start () {
		Instantiate (VehicleList.Instance.playerCars [PlayerPrefs.GetInt ("CarIndex")], transform.position, transform.rotation);
	}
}
