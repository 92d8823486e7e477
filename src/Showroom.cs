/*
 * Displays one player car at a time: Start copies the car list from VehicleList and spawns the
 * first, and the index methods step carIndex with wraparound and respawn. A timer grown in Update
 * ignores index steps within half a second of the last one. Update also sets arenaMode or
 * highwayMode from the saved SceneIndex string.
 */
using UnityEngine;

public class Showroom : MonoBehaviour {
	private static Showroom _Instance;
	public GameObject[] playerCars;
	public int carIndex;
	public Transform spawnTransform;
	private GameObject currentCar;
	public bool arenaMode;
	public bool highwayMode;
	/// <summary>
	/// Starts at 0.5 so the spawn called from Start is not blocked.
	/// </summary>
	private float coolDownTime = 0.5f;

	public  static Showroom Instance{
		get{
			if (_Instance == null) {
				_Instance = FindObjectOfType <Showroom>();
			}
			return _Instance;
		}
	}


	void Start () {
		playerCars = VehicleList.Instance.playerCars;
		currentCar = GameObject.FindGameObjectWithTag ("Player");
		carIndex = 0;
		SpawnCar ();
		Debug.Log ("Called");
	}

	void Update(){
		if (PlayerPrefs.GetString("SceneIndex") == "Arena") {
			arenaMode = true;
			highwayMode = false;
		} else {
			arenaMode = false;
		}
		if (PlayerPrefs.GetString("SceneIndex") == "Town_Highway" || PlayerPrefs.GetString("SceneIndex") == "Town_Highway_Night") {
			highwayMode = true;
			arenaMode = false;
		} else {
			highwayMode = false;
		}
		coolDownTime += Time.deltaTime;

	}


	public void SpawnCar(){
		if (coolDownTime < 0.5f) {
			return;
		}
		currentCar = GameObject.FindGameObjectWithTag ("Player");
		if (currentCar) {
			Destroy (currentCar);
		}
		currentCar = (GameObject)Instantiate (playerCars [carIndex], spawnTransform.position, spawnTransform.rotation);
		currentCar.SendMessage ("DisableController");
		ShowroomHandler.Instance.notEnoughCoins.SetActive (false);
	}

	public void positiveCarIndex(){
		if (coolDownTime < 0.5f) {
			return;
		}
		// With 3 cars, index 2 wraps to 0; negativeCarIndex mirrors this, so 0 becomes 2.
		if (carIndex < playerCars.Length - 1) {
			carIndex++;
		} else {
			carIndex = 0;
		}
		SpawnCar ();
		coolDownTime = 0.0f;
	}

	public void negativeCarIndex(){
		if (coolDownTime < 0.5f) {
			return;
		}
		if (carIndex > 0) {
			carIndex--;
		} else {
			carIndex = playerCars.Length - 1;
		}
		SpawnCar ();
		coolDownTime = 0.0f;
	}

}
