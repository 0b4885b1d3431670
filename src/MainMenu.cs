/*
 * Runs a menu scene that switches between panels, saves player settings through PlayerPrefs, plays
 * credits on a timer and loads scenes in the background with a progress bar. Each navigation
 * method first calls CycleDisableScreens, which hides every panel and clears the credits flag, and
 * then shows a single panel. Start fetches the audio sources and fills in any missing PlayerPrefs
 * keys, and Update reads them as state. Update then writes the slider and toggle values back on
 * every frame. LoadScene starts a coroutine that stores its AsyncOperation in async, and OnGUI
 * reads async to draw the loading bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public GameObject MainMenuPanel; //Default
    public GameObject OptionsPanel;
    public GameObject CreditsPanel;
    public GameObject stageSelection; //Choose level difficulty
    public GameObject easyPanel1;
    public GameObject easyPanel2;
    public GameObject easyPanel3;
    public GameObject mediumPanel1;
    public GameObject mediumPanel2;
    public GameObject mediumPanel3;
    public GameObject hardPanel1;
    public GameObject hardPanel2;
    public GameObject hardPanel3;
    public GameObject loadScreen;
    public GameObject loadIcon;
    public List<GameObject> CreditsList;
    public Slider musicSlider;
    public Slider soundSlider;
    /// <summary>
    /// Start overwrites this with the saved stageReached value. It is an index, so a value of 2
    /// reveals LevelList[0] to LevelList[2], which is three buttons. A value of LevelList.Count or
    /// more makes the reveal loop in Start throw ArgumentOutOfRangeException.
    /// </summary>
    public int stagesUnlockedCount;
    public List<GameObject> LevelList; // List of level buttons in order.
    public Text musicValue;
    public Text soundValue;

    /// <summary>
    /// PlayerPrefs key names, used by both Start and Update.
    /// </summary>
    string musicVolume = "musicVolume", soundVolume = "soundVolume",
        stageReached = "stageReached";

    AudioSource musicSource, creditSource, menuClickSource;
    /// <summary>
    /// creditTimer counts down the seconds left for the current credit entry. resetTimer keeps the
    /// starting 2.5 so the countdown can be restored after each advance. Button_Credits resets
    /// creditIndex but not creditTimer, so the first entry of a later showing gets whatever time
    /// was left over.
    /// </summary>
    float resetTimer, creditTimer = 2.5f;
    int creditIndex;
    bool isCredits;

    //Custom Loadscreen
    public Texture emptyProgressBar;
    public Texture fullProgressBar;
    /// <summary>
    /// Null until a load begins, and OnGUI draws nothing while it is null.
    /// </summary>
    AsyncOperation async;

    public Toggle tutorialToggle;

    void Start()
    {
        musicSource = GetComponent<AudioSource>();
        // Needs an object tagged CreditsPanel that carries an AudioSource. If no such object
        // exists, FindGameObjectWithTag returns null and GetComponent throws.
        creditSource = GameObject.FindGameObjectWithTag("CreditsPanel").GetComponent<AudioSource>();
        menuClickSource = gameObject.AddComponent<AudioSource>();
        // Autoplay is turned off so the click sound plays only when ButtonClickSound is called.
        menuClickSource.playOnAwake = false;
        menuClickSource.clip = Resources.Load<AudioClip>("Audio/FX/UI/SFX_UI_Enter_01");


        // Hides everything first, so only the main menu is visible at launch, whatever panels were
        // left active in the editor.
        CycleDisableScreens();
        MainMenuPanel.SetActive(true);
        for (int i = 0; i < CreditsList.Count; i++)
        {
            CreditsList[i].SetActive(false);
        }

        resetTimer = creditTimer;

        // On the first run, these checks seed the defaults: stage 0, and the volumes set on the
        // sliders in the inspector. The reads that follow then load the saved values into the
        // sliders and audio sources.
        if (!PlayerPrefs.HasKey(stageReached))
        {
            PlayerPrefs.SetInt(stageReached, 0);
        }
        if (!PlayerPrefs.HasKey(musicVolume))
        {
            PlayerPrefs.SetFloat(musicVolume, musicSlider.value);
        }
        if (!PlayerPrefs.HasKey(soundVolume))
        {
            PlayerPrefs.SetFloat(soundVolume, soundSlider.value);
        }

        //Sets Initial Values shown to player.
        musicSlider.value = PlayerPrefs.GetFloat(musicVolume);
        soundSlider.value = PlayerPrefs.GetFloat(soundVolume);
        musicSource.volume = musicSlider.value;
        creditSource.volume = musicSlider.value;
        menuClickSource.volume = soundSlider.value;
        stagesUnlockedCount = PlayerPrefs.GetInt(stageReached);

        for (int i = 0; i < LevelList.Count; i++) // Disables every button.
        {
            LevelList[i].SetActive(false);
        }

        // The loop bound is inclusive, so a saved stage of 0 still shows the first level button.
        for (int i = 0; i <= stagesUnlockedCount; i++) //Shows count button and all previous buttons.
        {
            LevelList[i].SetActive(true);
        }

        // A value of 1 means the tutorial is on, and on is the default when the key is missing.
        if (!PlayerPrefs.HasKey("Tutorial"))
        {
            PlayerPrefs.SetInt("Tutorial", 1);
        }

        if (PlayerPrefs.GetInt("Tutorial") == 1)
        {
            tutorialToggle.isOn = true;
        }
        else
        {
            tutorialToggle.isOn = false;
        }

    }

    void Update()
    {
        // The cast truncates toward zero, so a slider value of 0.756 gives 75 and the label shows
        // "75%".
        int musicVolumeValue = (int)(musicSlider.value * 100);
        int soundVolumeValue = (int)(soundSlider.value * 100);
        musicValue.text = musicVolumeValue.ToString() + "%";
        soundValue.text = soundVolumeValue.ToString() + "%";

        // These writes run on every frame, so slider changes are stored without a separate save
        // step.
        PlayerPrefs.SetFloat(musicVolume, musicSlider.value);
        PlayerPrefs.SetFloat(soundVolume, soundSlider.value);

        musicSource.volume = musicSlider.value;
        creditSource.volume = musicSlider.value;
        menuClickSource.volume = soundSlider.value;

        if (isCredits == true)
        {
            creditTimer -= Time.deltaTime;
            // The entries are hidden and the current one is shown again on every frame. The entry
            // changes once creditTimer drops below zero.
            for (int i = 0; i < CreditsList.Count; i++)
            {
                CreditsList[i].SetActive(false);
            }
            CreditsList[creditIndex].SetActive(true);

            if (creditTimer < 0)
            {
                creditIndex++;
                creditTimer = resetTimer;
            }

            // This check runs after the entry at creditIndex has been shown, so the last credit
            // gets its full time before the panel returns to the main menu, whose music plays
            // again. An empty CreditsList throws on the indexing above before this is reached.
            if (creditIndex >= CreditsList.Count)
            {
                Button_Return();
            }
        }

        // Mirrors the toggle into PlayerPrefs on every frame.
        TutorialToggle();
    }

    public void CycleDisableScreens()
    {
        MainMenuPanel.SetActive(false);
        OptionsPanel.SetActive(false);
        CreditsPanel.SetActive(false);
        loadScreen.SetActive(false);
        stageSelection.SetActive(false); //Choosing difficulty
        easyPanel1.SetActive(false);
        easyPanel2.SetActive(false);
        easyPanel3.SetActive(false);
        mediumPanel1.SetActive(false);
        mediumPanel2.SetActive(false);
        mediumPanel3.SetActive(false);
        hardPanel1.SetActive(false);
        hardPanel2.SetActive(false);
        hardPanel3.SetActive(false);
        // Clearing isCredits here stops the credits cycle whenever any other screen is opened.
        isCredits = false;
    }

    public void Button_StageSelectionScreen()
    {
        CycleDisableScreens();
        stageSelection.SetActive(true);
    }

    public void Button_EasySelectionScreen()
    {
        CycleDisableScreens();
        easyPanel1.SetActive(true);
    }
    public void Button_EasySelectionScreen2()
    {
        CycleDisableScreens();
        easyPanel2.SetActive(true);
    }
    public void Button_EasySelectionScreen3()
    {
        CycleDisableScreens();
        easyPanel3.SetActive(true);
    }

    public void Button_MediumSelectionScreen()
    {
        CycleDisableScreens();
        mediumPanel1.SetActive(true);
    }
    public void Button_MediumSelectionScreen2()
    {
        CycleDisableScreens();
        mediumPanel2.SetActive(true);
    }
    public void Button_MediumSelectionScreen3()
    {
        CycleDisableScreens();
        mediumPanel3.SetActive(true);
    }

    public void Button_HardSelectionScreen()
    {
        CycleDisableScreens();
        hardPanel1.SetActive(true);
    }
    public void Button_HardSelectionScreen2()
    {
        CycleDisableScreens();
        hardPanel2.SetActive(true);
    }

    public void Button_HardSelectionScreen3()
    {
        CycleDisableScreens();
        hardPanel3.SetActive(true);
    }

    /// <summary>
    /// The two overloads load a scene either by build index or by name, through the matching
    /// coroutine.
    /// </summary>
    public void LoadScene(int _value)
    {
        StartCoroutine(LoadSceneAsync(_value));
    }
    public void LoadScene(string _string)
    {
        StartCoroutine(LoadSceneAsync(_string));
    }
    public void Button_MainMenu()
    {
        CycleDisableScreens();
        MainMenuPanel.SetActive(true);
    }
    public void Button_Start()
    {
        Button_StageSelectionScreen();
    }
    public void Button_Options()
    {
        CycleDisableScreens();
        OptionsPanel.SetActive(true);
    }
    public void Button_Return()
    {
        CycleDisableScreens();
        MainMenuPanel.SetActive(true);
        // Restarts the menu music that Button_Credits stopped.
        musicSource.Play();
    }
    public void Button_Credits()
    {
        CycleDisableScreens();
        musicSource.Stop();
        CreditsPanel.SetActive(true);
        isCredits = true;
        creditIndex = 0;
    }
    public void LoadSite(string SiteAddress)
    {
        Application.OpenURL(SiteAddress);
    }

    void OnGUI()
    {
        if (async != null)
        {
            float length = 300;
            float height = 30;
            // Centers the 300-pixel bar horizontally and puts its top three quarters of the way
            // down the screen. On a 1920x1080 screen, left is 960 - 150 = 810 and top is 1080 -
            // 270 = 810.
            float barLeft = Screen.width / 2 - length / 2;
            float barTop = Screen.height - Screen.height / 4;

            // Rotates the icon by progress * 100 degrees on each OnGUI call, so it spins faster as
            // loading advances.
            loadIcon.transform.Rotate(0, 0, async.progress * 100);
            // The filled texture is drawn first, with its width scaled by progress, and the empty
            // texture is drawn after it at full width, so the empty one sits on top.
            GUI.DrawTexture(new Rect(barLeft, barTop, length * async.progress, height), fullProgressBar);
            GUI.DrawTexture(new Rect(barLeft, barTop, length, height), emptyProgressBar);
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            // N0 rounds to a whole number, so a progress of 0.456 is shown as "46%".
            GUI.Label(new Rect(barLeft, barTop, length, height),
                string.Format("{0:N0}%", async.progress * 100)); // Value -> async.progress * 100
        }
    }
    IEnumerator LoadSceneAsync(int _value)
    {
        CycleDisableScreens();
        loadScreen.SetActive(true);
        // The operation is stored in async so that OnGUI can start drawing the bar.
        async = SceneManager.LoadSceneAsync(_value);
        yield return async;
    }
    IEnumerator LoadSceneAsync(string _string)
    {
        CycleDisableScreens();
        loadScreen.SetActive(true);
        async = SceneManager.LoadSceneAsync(_string);
        yield return async;
    }

    // can put any button click code in this method
    public void ButtonClickSound()
    {
        // Plays the clip loaded in Start, at the volume of the sound slider.
        menuClickSource.Play();
    }
    public void TutorialToggle()
    {
        // The two checks cover both states, so exactly one of them writes the key on each call.
        if (tutorialToggle.isOn == false)
        {
            PlayerPrefs.SetInt("Tutorial", 0);
        }
        if (tutorialToggle.isOn == true)
        {
            PlayerPrefs.SetInt("Tutorial", 1);
        }
    }
}
