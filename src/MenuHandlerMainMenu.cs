/*
 * Drives the main menu: panel switching, options and graphics toggles, the showroom, sound, the
 * coin display and scene launch. Start forces the highest quality level, requests an interstitial,
 * initializes Unity Ads and caps the frame rate at 50. It also seeds PlayerCoins at 0 and
 * PlayerVolume at 1 when they are absent, then opens the entrance panel. Selections pass through
 * PlayerPrefs: SelectCar writes CarIndex, and SelectScene writes SceneIndex, which StartScene
 * later reads to load the level. Update keeps the coin label in step with the stored balance every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections;

public class MenuHandlerMainMenu : MonoBehaviour
{

    /// <summary>
    /// The Instance property fills this lazily with a scene search on first access.
    /// </summary>
    private static MenuHandlerMainMenu _Instance;

    public Text coinsLabel;

    public GameObject backgroundMenu;

    public GameObject entranceMenu;

    public GameObject optionsMenu;

    public GameObject graphicsMenu;

    public GameObject gameTypeMenu;

    public GameObject selectVehicleMenu;

    public GameObject showroom;

    public GameObject freeRideStagesMenu;

    public GameObject parkingStagesMenu;

    public GameObject getCoinsMenu;

    public GameObject loadingMenu;

    public bool optionsMenuOn;

    public bool graphicsMenuOn;

    public bool showroomMenuOn;

    public bool soundsOn;

    public Image soundSprite;

    public Sprite soundsONSprite;

    public Sprite soundsOFFSprite;

    public AudioSource musicSource;

    public static MenuHandlerMainMenu Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<MenuHandlerMainMenu>();

            }
            return _Instance;
        }

    }

    /// <summary>
    /// Reads PlayerPrefs on each access, so it reflects changes written anywhere, such as by
    /// EarnVirtualItem.
    /// </summary>
    public int playerCoins
    {
        get
        {

            return PlayerPrefs.GetInt("PlayerCoins");
        }
    }

    void Start()
    {
        // This runs on every menu load, so any lower quality chosen earlier is replaced by level 5
        // each time.
        HighGraphics();
        GameObject.Find("admob").SendMessage("RequestInterstitial");
        Advertisement.Initialize("UNITY_ADS_GAME_ID", false);
        Time.timeScale = 1.0f;
        Application.targetFrameRate = 50;
        if (!PlayerPrefs.HasKey("PlayerCoins"))
        {
            PlayerPrefs.SetInt("PlayerCoins", 0);
        }
        // Unlike the gameplay handler, a missing key is written as 1 here, so later EnableSound
        // calls read an explicit value.
        if (!PlayerPrefs.HasKey("PlayerVolume"))
        {
            PlayerPrefs.SetInt("PlayerVolume", 1);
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
        entranceMenu.SetActive(true);
    }


    void Update()
    {
        DisplayingGUI();
    }

    /// <summary>
    /// Shows interstitial ads on selection when the JsonParsing flags equal "1"; both kinds can
    /// fire on one press.
    /// </summary>
    public void addOnPlayButton()
    {
        if (JsonParsing.str_AMinterstitial_onselection == "1")
        {
            GameObject.Find("admob").SendMessage("ShowInterstitial");
            GameObject.Find("admob").SendMessage("RequestInterstitial");
        }
            
        if (JsonParsing.str_SAinterstitial_onselection == "1")
            StartCoroutine(ShowAdWhenReady());
    }

    /// <summary>
    /// Hides all nine listed panels and then shows the given one, so only that one stays visible;
    /// the background and showroom are left as they are. activeMenu must be non-null, and it is
    /// activated last so a listed panel passed in ends up shown.
    /// </summary>
    public void EnableMenu(GameObject activeMenu)
    {

        entranceMenu.SetActive(false);
        optionsMenu.SetActive(false);
        graphicsMenu.SetActive(false);
        gameTypeMenu.SetActive(false);
        selectVehicleMenu.SetActive(false);
        freeRideStagesMenu.SetActive(false);
        parkingStagesMenu.SetActive(false);
        getCoinsMenu.SetActive(false);
        loadingMenu.SetActive(false);

        activeMenu.SetActive(true);

    }

    public void OptionsMenu()
    {

        // Opening options closes graphics, and GraphicsMenu does the reverse, so at most one of
        // the two is open. Closing one does not reopen the other.
        if (!optionsMenuOn)
        {
            optionsMenu.SetActive(true);
            optionsMenuOn = true;
            graphicsMenu.SetActive(false);
            graphicsMenuOn = false;

        }
        else
        {
            optionsMenu.SetActive(false);
            optionsMenuOn = false;
        }
    }

    public void GraphicsMenu()
    {
        if (!graphicsMenuOn)
        {
            graphicsMenu.SetActive(true);
            graphicsMenuOn = true;
            optionsMenu.SetActive(false);
            optionsMenuOn = false;

        }
        else
        {
            graphicsMenu.SetActive(false);
            graphicsMenuOn = false;
        }
    }



    public void EnableSound()
    {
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


    public void EnableBackground()
    {
        backgroundMenu.SetActive(true);
    }



    public void DisableBackground()
    {
        backgroundMenu.SetActive(false);
    }

    public void ShowroomMenu()
    {
        if (!showroomMenuOn)
        {
            showroom.SetActive(true);
            showroomMenuOn = true;
            // SpawnCar is called only on opening, after the showroom object has been activated.
            Showroom.Instance.SpawnCar();

        }
        else
        {
            showroom.SetActive(false);
            showroomMenuOn = false;
        }
    }


    public void SelectCar(int carIndex)
    {
        PlayerPrefs.SetInt("CarIndex", carIndex);
    }

    public void SelectScene(string selectedSceneName)
    {
        // Despite the key's name, the scene name is stored here, and StartScene passes it to
        // Application.LoadLevel.
        PlayerPrefs.SetString("SceneIndex", selectedSceneName);
    }

    public void StartScene()
    {
        string sceneName = PlayerPrefs.GetString("SceneIndex");
        Application.LoadLevel(sceneName);
    }

    public void DisplayingGUI()
    {
        // Compares first so the label is assigned only when the balance differs, for example a
        // stored 1700 against a label showing "200".
        if (coinsLabel.text != playerCoins.ToString())
            coinsLabel.text = playerCoins.ToString();
    }


    public void LowGraphics()
    {
        // The indices refer to the project's quality list; the low, medium and high handlers use
        // levels 0, 3 and 5.
        QualitySettings.SetQualityLevel(0);
    }

    public void MedGraphics()
    {
        QualitySettings.SetQualityLevel(3);
    }

    public void HighGraphics()
    {
        QualitySettings.SetQualityLevel(5);
    }

    /// <summary>
    /// Credits 1500 coins only when successful is true, so 200 becomes 1700; false changes nothing.
    /// </summary>
    public void EarnVirtualItem(bool successful)
    {
        if (successful)
        {
            PlayerPrefs.SetInt("PlayerCoins", playerCoins + 1500);

        }
    }

    public void Exit()
    {
        Application.Quit();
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
