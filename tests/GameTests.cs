// One test for each thing the game does, each through the example host's scenes and button presses.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, but PlayerPrefs, Engine's scene, Time, AudioListener,
/// QualitySettings and the JsonParsing strings are static, so they carry over between tests apart
/// from the prefs cleared below.
/// </summary>
public class GameTests {
	/// <summary>
	/// Debug.Log and LogError write to Console, so redirecting it here lets tests assert on logged
	/// messages.
	/// </summary>
	private readonly StringWriter log = new StringWriter ();
	private Host host;

	public GameTests () {
		Console.SetOut (log);
		PlayerPrefs.DeleteAll ();
		// A new Host loads the main menu, and one second of frames runs every Start before the
		// test reads anything.
		Open ();
	}

	private void Open () {
		host = new Host ();
		host.Run (null);
	}

	/// <summary>
	/// activeSelf ignores parents, so a panel counts as shown even under a hidden one.
	/// </summary>
	private bool Shown (string name) => host.objects[name].activeSelf;
	/// <summary>
	/// Templates are outside the scene, so this finds only a spawned car.
	/// </summary>
	private GameObject Car => GameObject.FindGameObjectWithTag ("Player");
	private Sprite SoundSprite => host.objects["soundSprite"].GetComponent<Image> ().sprite;

	/// <summary>
	/// The load asked for by StartScene happens after the first frame of that Run, leaving 49
	/// frames for the stage's Start calls.
	/// </summary>
	private void StartArena () {
		host.Run ("SelectScene Arena");
		host.Run ("StartScene");
	}

	/// <summary>
	/// The first block checks what the main menu's Start writes on an empty profile; reopening
	/// after PlayerVolume is set to 0 checks that a new menu follows the saved volume.
	/// </summary>
	[Fact]
	public void OpeningTheMenuWritesMissingKeysAndFollowsTheSavedVolume () {
		Assert.Equal (5, QualitySettings.GetQualityLevel ());
		Assert.True (Advertisement.IsReady ());
		Assert.Equal (1f, Time.timeScale);
		Assert.Equal (50, Application.targetFrameRate);
		Assert.True (PlayerPrefs.HasKey ("PlayerCoins"));
		Assert.Equal (1, PlayerPrefs.GetInt ("PlayerVolume"));
		Assert.True (Shown ("entranceMenu"));
		Assert.Equal ("0", host.objects["coinsLabel"].GetComponent<Text> ().text);
		// The AdMob stub logs only when an interstitial was requested earlier, so this shows the
		// menu requested one.
		GameObject.Find ("admob").SendMessage ("ShowInterstitial");
		Assert.Contains ("AdMob: interstitial shown", log.ToString ());

		PlayerPrefs.SetInt ("PlayerVolume", 0);
		Open ();
		Assert.Equal (0f, AudioListener.volume);
		Assert.Equal ("off", SoundSprite.name);
		Assert.False (MenuHandlerMainMenu.Instance.soundsOn);
	}

	[Fact]
	public void EnableMenuShowsOnlyTheGivenPanelAndLeavesBackgroundAndShowroom () {
		host.Run ("ShowroomMenu");
		host.Run ("EnableMenu getCoinsMenu");
		Assert.True (Shown ("getCoinsMenu"));
		Assert.False (Shown ("entranceMenu"));
		Assert.True (Shown ("backgroundMenu"));
		Assert.True (Shown ("showroom"));
		host.Run ("DisableBackground");
		Assert.False (Shown ("backgroundMenu"));
		host.Run ("EnableBackground");
		Assert.True (Shown ("backgroundMenu"));
	}

	[Fact]
	public void OptionsAndGraphicsMenusToggleAndCloseEachOther () {
		host.Run ("OptionsMenu");
		Assert.True (Shown ("optionsMenu"));
		host.Run ("GraphicsMenu");
		Assert.True (Shown ("graphicsMenu"));
		Assert.False (Shown ("optionsMenu"));
		host.Run ("GraphicsMenu");
		Assert.False (Shown ("graphicsMenu"));
	}

	[Fact]
	public void GraphicsButtonsSetTheQualityLevel () {
		host.Run ("LowGraphics");
		Assert.Equal (0, QualitySettings.GetQualityLevel ());
		host.Run ("MedGraphics");
		Assert.Equal (3, QualitySettings.GetQualityLevel ());
		host.Run ("HighGraphics");
		Assert.Equal (5, QualitySettings.GetQualityLevel ());
	}

	[Fact]
	public void EnableSoundFlipsTheVolume () {
		host.Run ("EnableSound");
		Assert.Equal ((0, 0f, "off", false), (PlayerPrefs.GetInt ("PlayerVolume"), AudioListener.volume, SoundSprite.name, MenuHandlerMainMenu.Instance.soundsOn));
		host.Run ("EnableSound");
		Assert.Equal ((1, 1f, "on", true), (PlayerPrefs.GetInt ("PlayerVolume"), AudioListener.volume, SoundSprite.name, MenuHandlerMainMenu.Instance.soundsOn));
	}

	[Fact]
	public void ShowroomShowsOneDisabledCarAndBrowsesWithWrapAroundAndCooldown () {
		host.Run ("ShowroomMenu");
		Assert.True (Shown ("showroom"));
		Assert.False (Shown ("notEnoughCoins"));
		Assert.False (Car.GetComponent<CarController> ().enabled);
		// From Car0, stepping back wraps to the last of three cars; the two direct calls below run
		// with no frame between, so the first wraps Car2 to Car0 and the second is held by the
		// cooldown.
		host.Run ("negativeCarIndex");
		Assert.Equal ("Car2", Car.name);
		Showroom.Instance.positiveCarIndex ();
		Showroom.Instance.positiveCarIndex ();
		Assert.Equal ("Car0", Car.name);
		// Only one CarController is found, so each step replaced the shown car instead of adding
		// one.
		Assert.Single (UnityEngine.Object.FindObjectsOfType (typeof (CarController)));
		host.Run ("ShowroomMenu");
		Assert.False (Shown ("showroom"));
	}

	[Fact]
	public void SelectedCarStoresTheShownCar () {
		host.Run ("ShowroomMenu");
		host.Run ("positiveCarIndex");
		host.Run ("SelectedCar");
		Assert.Equal (1, PlayerPrefs.GetInt ("CarIndex"));
	}

	[Fact]
	public void SelectSceneSetsTheModesAndStartSceneLoadsIt () {
		host.Run ("SelectScene Town_Highway_Night");
		Assert.True (Showroom.Instance.highwayMode);
		// An unknown name clears both modes, and StartScene then logs the stub's load error and
		// stays on level 0.
		host.Run ("SelectScene Nowhere");
		Assert.False (Showroom.Instance.highwayMode || Showroom.Instance.arenaMode);
		host.Run ("StartScene");
		Assert.Contains ("Error: Scene 'Nowhere'", log.ToString ());
		Assert.Equal (0, Application.loadedLevel);
		host.Run ("SelectScene Arena");
		Assert.True (Showroom.Instance.arenaMode);
		host.Run ("StartScene");
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void OnlyASuccessfulRewardAddsCoins () {
		// Press turns "true" and "false" into bools; only true adds 1500 to the coins, which start
		// at 0.
		host.Run ("EarnVirtualItem true");
		host.Run ("EarnVirtualItem false");
		Assert.Equal (1500, PlayerPrefs.GetInt ("PlayerCoins"));
		Assert.Equal ("1500", host.objects["coinsLabel"].GetComponent<Text> ().text);
	}

	[Fact]
	public void ExitEndsTheProgram () {
		host.Run ("Exit");
		Assert.False (host.running);
	}

	[Fact]
	public void ShippedSettingsAreReadAndEachSwitchShowsItsAd () {
		// These are the values in the shipped AdSettings.json, read by JsonParsing's Start on the
		// first frame.
		Assert.Equal (("1", "0", "1", "1"), (JsonParsing.str_AMinterstitial_onpause, JsonParsing.str_SAinterstitial_onpause,
			JsonParsing.str_AMinterstitial_onselection, JsonParsing.str_SAinterstitial_onselection));
		JsonParsing.str_SAinterstitial_onselection = "0";
		host.Run ("addOnPlayButton");
		Assert.Contains ("AdMob", log.ToString ());
		Assert.DoesNotContain ("Unity Ads", log.ToString ());
		JsonParsing.str_AMinterstitial_onpause = "0";
		JsonParsing.str_SAinterstitial_onpause = "1";
		StartArena ();
		// Cleared after the stage starts so that the exact check below sees only what pausing
		// logs.
		log.GetStringBuilder ().Clear ();
		host.Run ("OptionsMenu");
		Assert.Equal ("Unity Ads: ad shown" + Environment.NewLine, log.ToString ());
	}

	[Fact]
	public void TheStageOpensWithTheChosenCarAtTheSpawner () {
		host.Run ("ShowroomMenu");
		host.Run ("negativeCarIndex");
		host.Run ("SelectedCar");
		host.Run ("EnableSound");
		StartArena ();
		Transform spawn = UnityEngine.Object.FindObjectOfType<SceneVehicleSpawner> ().transform;
		// The car stands on the spawner's pose, stages run at time scale 1.2, and the sound turned
		// off in the menu stays off.
		Assert.Equal (("Car2", spawn.position, spawn.rotation), (Car.name, Car.transform.position, Car.transform.rotation));
		Assert.Equal (1.2f, Time.timeScale);
		Assert.Equal ("off", SoundSprite.name);

		// With no saved PlayerVolume the stage keeps the current volume, shows sound on and writes
		// no key.
		PlayerPrefs.DeleteAll ();
		AudioListener.volume = 0.5f;
		Engine.LoadLevel (1);
		host.Run (null);
		Assert.True (MenuHandlerGameplay.Instance.soundsOn);
		Assert.False (PlayerPrefs.HasKey ("PlayerVolume"));
		Assert.Equal (0.5f, AudioListener.volume);
	}

	[Fact]
	public void PauseSilencesAllButTheMusicAndResumes () {
		StartArena ();
		host.Run ("OptionsMenu");
		Assert.True (Shown ("optionsMenu"));
		Assert.Equal (0f, Time.timeScale);
		Assert.False (host.objects["engineSound"].GetComponent<AudioSource> ().enabled);
		Assert.True (host.objects["music"].GetComponent<AudioSource> ().enabled);
		host.Run ("OptionsMenu");
		Assert.False (Shown ("optionsMenu"));
		Assert.Equal (1.2f, Time.timeScale);
		Assert.True (host.objects["engineSound"].GetComponent<AudioSource> ().enabled);
		host.Run ("OptionsMenu");
		// With no argument Press passes null, and the options panel is hidden.
		host.Run ("EnableMenu");
		Assert.False (Shown ("optionsMenu"));
	}

	[Fact]
	public void EnableSoundInAStageFlipsTheSavedVolume () {
		StartArena ();
		host.Run ("EnableSound");
		Assert.Equal ((0, 0f, "off"), (PlayerPrefs.GetInt ("PlayerVolume"), AudioListener.volume, SoundSprite.name));
	}

	[Fact]
	public void ResetCarPutsTheCarBackAtTheSpawner () {
		StartArena ();
		Vector3 spawn = Car.transform.position;
		Car.transform.position = new Vector3 (1, 2, 3);
		host.Run ("ResetCar");
		Assert.Equal (spawn, Car.transform.position);
	}

	[Fact]
	public void RestartReloadsTheStageAndMainMenuWorksAgain () {
		StartArena ();
		Car.transform.position = new Vector3 (1, 2, 3);
		host.Run ("OptionsMenu");
		// Restarting from the paused options menu reloads level 1 and restores time scale 1.2,
		// with a new car at the spawner.
		host.Run ("RestartScene");
		Assert.Equal ((1, 1.2f), (Application.loadedLevel, Time.timeScale));
		Assert.Equal (UnityEngine.Object.FindObjectOfType<SceneVehicleSpawner> ().transform.position, Car.transform.position);
		// After a stage the main menu loads again and its showroom starts on Car0.
		host.Run ("MainMenu");
		Assert.Equal (0, Application.loadedLevel);
		host.Run ("ShowroomMenu");
		Assert.True (Shown ("showroom"));
		Assert.Equal ("Car0", Car.name);
	}
}
