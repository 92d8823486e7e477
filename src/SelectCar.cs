/*
 * Shows ads around choosing a car: Start loads an admob interstitial and initializes Unity Ads,
 * and SelectedCar shows whichever ads the JsonParsing flags enable, then selects Showroom's
 * current car.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class SelectCar : MonoBehaviour {

	void Start () {
		GameObject.Find ("admob").SendMessage ("RequestInterstitial");
		Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
	}	

	public void SelectedCar(){

		if (JsonParsing.str_AMinterstitial_onselection == "1") {
			GameObject.Find ("admob").SendMessage ("ShowInterstitial");
			GameObject.Find ("admob").SendMessage ("RequestInterstitial");
		}

		if (JsonParsing.str_SAinterstitial_onselection == "1") {
			StartCoroutine (ShowAdWhenReady ());
		}
		MenuHandlerMainMenu.Instance.SelectCar(Showroom.Instance.carIndex);
	}

	private IEnumerator ShowAdWhenReady(){
		// Checks once per frame; SelectedCar selects the car without waiting for this ad.
		while (!Advertisement.IsReady()){
			yield return null;
		}
		Advertisement.Show();
	}
}
