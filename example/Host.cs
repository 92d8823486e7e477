// The example host: plays the Unity player's part for the scripts in src/. It builds each scene's objects
// and wires them as Unity's inspector would (blank placeholders for art), runs the frames, and turns each
// typed line, "Method [argument]", into a button press. Quit, or the end of the input, ends it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Constructing a Host loads the main menu through Engine, which destroys any earlier scene; Run
/// applies one press, advances 50 frames and returns Screen's one-line summary.
/// </summary>
public class Host {
	public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject> ();
	public bool running = true;
	/// <summary>
	/// Templates from Engine.Prefab stay outside the scene list, so each LoadLevel leaves them
	/// alive for VehicleList.playerCars to hand out.
	/// </summary>
	private readonly GameObject[] cars = new GameObject[3];
	private readonly Sprite soundsON = new Sprite { name = "on" }, soundsOFF = new Sprite { name = "off" };
	private readonly TextAsset adSettings = new TextAsset (File.ReadAllText (Path.Combine (AppContext.BaseDirectory, "AdSettings.json")));
	private string[] panels;

	public Host () {
		for (int i = 0; i < cars.Length; i++) {
			cars[i] = Engine.Prefab ("Car" + i);
			// Instantiate copies the tag, so FindGameObjectWithTag("Player") finds the spawned car
			// and never the template.
			cars[i].tag = "Player";
			cars[i].AddComponent<CarController> ();
		}
		// Both must be set before LoadLevel(0), which calls buildLevel, and before any
		// Application.LoadLevel by name.
		Engine.levels = new[] { "MainMenu", "Arena", "Town_Highway", "Town_Highway_Night" };
		Engine.buildLevel = Build;
		Application.quitting += () => running = false;
		Engine.LoadLevel (0);
	}

	private GameObject Add (string name, GameObject parent = null, bool active = true) {
		GameObject go = new GameObject (name);
		go.transform.parent = parent?.transform;
		go.SetActive (active);
		return objects[name] = go;
	}

	private void Build (int level) {
		// LoadLevel has already destroyed the old objects; clearing keeps Screen and the tests
		// from reaching them.
		objects.Clear ();
		Add ("admob").AddComponent<AdMobInterstitial> ();
		Add ("VehicleList").AddComponent<VehicleList> ().playerCars = cars;
		MonoBehaviour menu = level == 0 ? Add ("MenuHandlerMainMenu").AddComponent<MenuHandlerMainMenu> () : Add ("MenuHandlerGameplay").AddComponent<MenuHandlerGameplay> ();
		// Only fields declared on the handler class itself count: a GameObject field gets a new
		// object of its name, inactive except backgroundMenu and gameplayCanvas; soundsONSprite
		// gets the on sprite, other Sprite fields the off one; component fields get a new object
		// holding that component.
		FieldInfo[] fields = menu.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
		foreach (FieldInfo f in fields) {
			if (f.FieldType == typeof (GameObject))
				f.SetValue (menu, Add (f.Name, null, f.Name == "backgroundMenu" || f.Name == "gameplayCanvas"));
			else if (f.FieldType == typeof (Sprite))
				f.SetValue (menu, f.Name == "soundsONSprite" ? soundsON : soundsOFF);
			else if (f.FieldType.IsSubclassOf (typeof (Component)))
				f.SetValue (menu, Add (f.Name).AddComponent (f.FieldType));
		}
		panels = fields.Where (f => f.FieldType == typeof (GameObject)).Select (f => f.Name).ToArray ();
		// Throws unless the handler has a soundSprite field; the handler's Start, on the first
		// frame, runs after this default is set.
		objects["soundSprite"].GetComponent<Image> ().sprite = soundsON;
		if (level == 0) {
			Add ("Showroom").AddComponent<Showroom> ().spawnTransform = Add ("spawnPoint").transform;
			// Parented under the showroom panel, which was created inactive, so SelectCar gets no
			// Start, Update or press until that panel is shown.
			Add ("selectCarButton", objects["showroom"]).AddComponent<SelectCar> ();
			Add ("ShowroomHandler").AddComponent<ShowroomHandler> ().notEnoughCoins = Add ("notEnoughCoins");
			Add ("JsonParsing").AddComponent<JsonParsing> ().adSettings = adSettings;
		} else {
			Transform spawn = Add ("SceneVehicleSpawner").AddComponent<SceneVehicleSpawner> ().transform;
			spawn.position = new Vector3 (10, 0, 20);
			spawn.rotation = new Quaternion (0, 0.7071f, 0, 0.7071f);
			Add ("music").AddComponent<AudioSource> ().gameObject.AddComponent<Soundtracks> ();
			Add ("engineSound").AddComponent<AudioSource> ();
		}
	}

	/// <summary>Presses the button that the line names, if any, then runs one second of frames.</summary>
	public string Run (string line) {
		// Splits at the first space only, so "SelectScene Arena" gives a method and one argument;
		// an empty line only runs frames.
		if (!string.IsNullOrEmpty (line)) Press (line.Split (' ', 2));
		// At 1/50 s a frame this is one second at time scale 1; a scene load the press asked for
		// happens at the end of the first frame.
		for (int i = 0; i < 50; i++) Engine.Frame ();
		return Screen ();
	}

	private void Press (string[] words) {
		// The first behaviour on an active object whose own class declares the public method wins,
		// enabled or not. With no argument every parameter gets null; a GameObject parameter takes
		// the host object of that name, others go through Convert.ChangeType, so "true" becomes a
		// bool. Errors are logged.
		foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType (typeof (MonoBehaviour))) {
			MethodInfo m = b.GetType ().GetMethod (words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (m != null) {
				Engine.Logged (() => m.Invoke (b, m.GetParameters ().Select (p => words.Length < 2 ? null
					: p.ParameterType == typeof (GameObject) ? objects[words[1]] : Convert.ChangeType (words[1], p.ParameterType)).ToArray ()));
				return;
			}
		}
		Console.WriteLine ("No active behaviour has " + words[0]);
	}

	public string Screen () {
		string screen = Engine.levels[Application.loadedLevel] + " | panels: " + string.Join (" ", panels.Where (p => objects[p].activeSelf));
		if (objects.TryGetValue ("coinsLabel", out GameObject label)) screen += " | coins: " + label.GetComponent<Text> ().text;
		screen += $" | sound: {objects["soundSprite"].GetComponent<Image> ().sprite.name}, volume {AudioListener.volume}"
			+ $" | quality {QualitySettings.GetQualityLevel ()} | time scale {Time.timeScale} | audio: "
			+ string.Join (" ", UnityEngine.Object.FindObjectsOfType (typeof (AudioSource)).Cast<AudioSource> ().Select (a => a.gameObject.name + (a.enabled ? " on" : " off")));
		GameObject car = GameObject.FindGameObjectWithTag ("Player");
		if (car) screen += $" | car: {car.name} at {car.transform.position} {car.transform.rotation}";
		if (Showroom.Instance) screen += $" | showroom: car {Showroom.Instance.carIndex}, arena {Showroom.Instance.arenaMode}, highway {Showroom.Instance.highwayMode}";
		return screen;
	}

	static void Main () {
		Host host = new Host ();
		Console.WriteLine (host.Run (null));
		// running is checked before reading, so Exit ends the loop without waiting for another
		// line.
		for (string line; host.running && (line = Console.ReadLine ()) != null && line != "Quit";)
			Console.WriteLine (host.Run (line));
	}
}
