/*
 * Runs the in-game pause menu and sound toggle for a driving scene, and offers reset, restart and
 * return-to-menu actions. Start requests an interstitial from the object named admob, initializes
 * Unity Ads, sets the game speed to 1.2 and restores the saved mute state from the PlayerVolume
 * key. OptionsMenu toggles pause. On opening it may show ads according to the JsonParsing flags,
 * freezes time and silences effect sources. On closing it restores the 1.2 speed and re-enables
 * those sources.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections;

public class MenuHandlerGameplay : MonoBehaviour
{

    /// <summary>
    /// The Instance property fills this lazily with a scene search on first access.
    /// </summary>
    private static MenuHandlerGameplay _Instance;
    public Slider totalEnergyBar;

    public Text totalPointsLabel;

    public Animator overSpeedBar;

    public GameObject gameplayCanvas;

    public GameObject gameoverCanvas;

    public AudioClip batterySFX;

    public AudioClip coinsSFX;

    public AudioClip lowBatterySFX;

    public GameObject optionsMenu;

    public Image soundSprite;

    public Sprite soundsONSprite;

    public Sprite soundsOFFSprite;

    public bool optionsMenuOn;
    public bool soundsOn;

    public static MenuHandlerGameplay Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<MenuHandlerGameplay>();

            }
            return _Instance;
        }

    }

    void Start()
    {
        GameObject.Find("admob").SendMessage("RequestInterstitial");
        Advertisement.Initialize("UNITY_ADS_GAME_ID", false);
        Time.timeScale = 1.2f;
        // With no saved key, sound is treated as on, but the volume and sprite keep their scene
        // defaults.
        if (!PlayerPrefs.HasKey("PlayerVolume"))
        {
            soundsOn = true;
        }
        else if (PlayerPrefs.GetInt("PlayerVolume") == 0)
        {
            AudioListener.volume = 0f;
            soundSprite.sprite = soundsOFFSprite;
            soundsOn = false;
        }
        else
        {
            AudioListener.volume = 1.0f;
            soundSprite.sprite = soundsONSprite;
            soundsOn = true;
        }
    }


    public void EnableMenu(GameObject activeMenu)
    {


        if (activeMenu == null)
        {
            optionsMenu.SetActive(false);
            return;
        }


        optionsMenu.SetActive(false);

        activeMenu.SetActive(true);


    }


    public void OptionsMenu()
    {
        // Ads fire only when the menu is being opened, not when it is closed. The admob and Unity
        // Ads flags are checked separately, so both ads can run. Requesting right after showing
        // preloads the next interstitial.
        if (!optionsMenuOn && JsonParsing.str_AMinterstitial_onpause == "1")
        {
            GameObject.Find("admob").SendMessage("ShowInterstitial");
            GameObject.Find("admob").SendMessage("RequestInterstitial");
        }
            
        if (!optionsMenuOn && JsonParsing.str_SAinterstitial_onpause == "1")
            StartCoroutine(ShowAdWhenReady());

        // The sources are collected before the branch, so opening and closing act on the same set.
        AudioSource [] audioSources= (AudioSource [])FindObjectsOfType(typeof(AudioSource));

        if (!optionsMenuOn)
        {
            EnableMenu(optionsMenu);

            // A timeScale of zero halts scaled time. ShowAdWhenReady still polls, because yield
            // null resumes every frame whatever the timeScale.
            Time.timeScale = 0f;
            optionsMenuOn = true;
            foreach (AudioSource audioSource in audioSources)
            {
                // Sources that carry a Soundtracks component are skipped, so music keeps playing
                // while effects go quiet.
                if (audioSource.GetComponent<Soundtracks>() == null)
                {
                    audioSource.enabled = false;
                }
            }
        }
        else
        {
            EnableMenu(null);

            // This must match the 1.2 set in Start, or unpausing would change the game speed.
            Time.timeScale = 1.2f;
            optionsMenu.SetActive(false);
            optionsMenuOn = false;
            foreach (AudioSource audioSource in audioSources)
            {
                if (audioSource.GetComponent<Soundtracks>() == null)
                {
                    audioSource.enabled = true;
                }
            }


        }
    }

    public void EnableSound()
    {
        // A missing key reads as 0, so the first toggle with no saved value turns sound on: with
        // no key it stores 1 and sets volume 1.
        if (PlayerPrefs.GetInt("PlayerVolume") == 0)
        {
            PlayerPrefs.SetInt("PlayerVolume", 1);

            AudioListener.volume = 1f;
            soundSprite.sprite = soundsONSprite;
            soundsOn = true;
        }
        else
        {
            PlayerPrefs.SetInt("PlayerVolume", 0);

            AudioListener.volume = 0;
            soundSprite.sprite = soundsOFFSprite;
            soundsOn = false;
        }
    }


    public void ResetCar()
    {
        SceneVehicleSpawner spawnpoint = FindObjectOfType<SceneVehicleSpawner>();
        // Moves the object tagged Player onto the first SceneVehicleSpawner found, copying both
        // position and rotation.
        GameObject.FindGameObjectWithTag("Player").transform.position = spawnpoint.transform.position;
        GameObject.FindGameObjectWithTag("Player").transform.rotation = spawnpoint.transform.rotation;
    }

    public void RestartScene()
    {

        Application.LoadLevel(Application.loadedLevel);
    }

    public void MainMenu()
    {
        // Build index 0 is loaded as the main menu.
        Application.LoadLevel(0);
    }

    IEnumerator ShowAdWhenReady()
    {

        // Polls once per frame until Unity Ads reports an ad ready, then shows it, with no
        // timeout.
        while (!Advertisement.IsReady())
            yield return null;

        Advertisement.Show();
    }
}
