// Stand-in for the AdMob interstitial plug-in, the component of the scene object named "admob": it shows
// (logs) an interstitial only when one was requested before.
using UnityEngine;

public class AdMobInterstitial : MonoBehaviour {
	private bool loaded;

	void RequestInterstitial () {
		loaded = true;
	}

	void ShowInterstitial () {
		if (loaded) {
			Debug.Log ("AdMob: interstitial shown");
			loaded = false;
		}
	}
}
