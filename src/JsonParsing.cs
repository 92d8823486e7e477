/*
 * On its first frame, parses the assigned adSettings text into the private AdSettings shape and
 * copies each switch into a static string, which other scripts can read without a reference to
 * this component.
 */
using UnityEngine;

/// <summary>
/// Reads the ad settings: each switch is "1" to show that ad at that placement, else "0".
/// </summary>
public class JsonParsing : MonoBehaviour {
	public static string str_AMinterstitial_onpause;
	public static string str_SAinterstitial_onpause;
	public static string str_AMinterstitial_onselection;
	public static string str_SAinterstitial_onselection;
	public TextAsset adSettings;

	[System.Serializable]
	private class AdSettings {
		public string AMinterstitial_onpause;
		public string SAinterstitial_onpause;
		public string AMinterstitial_onselection;
		public string SAinterstitial_onselection;
	}

	void Start () {
		// adSettings must be set before that frame; a key missing from the JSON leaves its string
		// null.
		AdSettings settings = JsonUtility.FromJson<AdSettings> (adSettings.text);
		str_AMinterstitial_onpause = settings.AMinterstitial_onpause;
		str_SAinterstitial_onpause = settings.SAinterstitial_onpause;
		str_AMinterstitial_onselection = settings.AMinterstitial_onselection;
		str_SAinterstitial_onselection = settings.SAinterstitial_onselection;
	}
}
