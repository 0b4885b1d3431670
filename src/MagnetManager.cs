/*
 * Runs a stage. It finds UI, audio and spawn objects by tag, then drives every Magnet_Player with
 * its own coroutine that adds force from each other Magnet in range. Shared flags link the parts:
 * hasLaunched (set by OnLaunch, cleared by Reset) gates the force and the magnet spawn area.
 * isPaused freezes the first player's velocity and shows the pause menu. stageEnded stops the
 * forces and switches to the results screen with a star rating from StageParameters. Volumes are
 * loaded from PlayerPrefs at start, then applied to every audio source and saved back each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MagnetManager : MonoBehaviour
{
    public bool hasLaunched = false;
    public bool isPaused = false;
    private bool stageEnded = false;


    public List<Magnet> storedMagnets;

    #region start star objects

    public int numberOfMagnets = 0;
    private List<Magnet> magnet;
    private List<Magnet_Player> player;
    private const string musicVolume = "musicVolume";
    private const string soundVolume = "soundVolume";
    /// <summary>
    /// Seconds between force pulses for each player, and also the factor that scales each pulse's
    /// force.
    /// </summary>
    private float cycleInterval = 0.01f;

    /// <summary>
    /// Each is a whole rating display; StarsDisplay turns on at most one of them.
    /// </summary>
    public GameObject oneStar;
    public GameObject twoStars;
    public GameObject threeStars;

    #endregion

    #region Audio

    [SerializeField] AudioSource musicAudio;
    [SerializeField] AudioSource switchAudio;
    [SerializeField] AudioSource removeAudio;
    [SerializeField] AudioSource placeAudio;
    private AudioSource menuButtonClickSource;

    #endregion

    #region PauseMenu

    [SerializeField] GameObject magnetSpawnArea;
    [SerializeField] GameObject PauseMenu;
    [SerializeField] GameObject ResultsScreen;
    [SerializeField] GameObject Interface;

    [SerializeField] Slider musicSlider;
    [SerializeField] Slider soundSlider;

    [SerializeField] Text musicValue;
    [SerializeField] Text soundValue;

    [SerializeField] Text levelText;

    #endregion

    /// <summary>
    /// Together these carry the first player's velocity across a pause, so FixedUpdate can restore
    /// it once on resume.
    /// </summary>
    private bool isStored = false;
    private Vector2 storedVelocity;

    private StageParameters stageParameters;

    //Reset stuff
    private GameObject SpawnPosition;
    public GameObject respawnPlayer;
    /// <summary>
    /// Starts at 1 and Reset adds one, so it counts attempts: the first try is 1.
    /// </summary>
    private int resetCount = 1;
    public int GetResetCount() { return resetCount; }

    #region Start & Update

    // Start is called before the first frame update
    void Start()
    {
        #region Add components

        // Magnet_Player derives from Magnet, so this list also contains the players.
        magnet = new List<Magnet>(FindObjectsOfType<Magnet>());
        player = new List<Magnet_Player>(FindObjectsOfType<Magnet_Player>());
        stageParameters = GetComponent<StageParameters>();

        // These tag lookups overwrite any Inspector values. Each tagged object must exist and be
        // active, and must carry the expected component, or Start throws here.
        magnetSpawnArea = GameObject.FindGameObjectWithTag("MagnetSpawnArea");
        Interface = GameObject.FindGameObjectWithTag("Interface");
        PauseMenu = GameObject.FindGameObjectWithTag("PauseMenu");
        ResultsScreen = GameObject.FindGameObjectWithTag("ResultsScreen");
        musicSlider = GameObject.FindGameObjectWithTag("MusicSlider").GetComponent<Slider>();
        soundSlider = GameObject.FindGameObjectWithTag("SoundSlider").GetComponent<Slider>();
        musicValue = GameObject.FindGameObjectWithTag("MusicSliderText").GetComponent<Text>();
        soundValue = GameObject.FindGameObjectWithTag("SoundSliderText").GetComponent<Text>();
        musicAudio = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AudioSource>();
        switchAudio = GameObject.FindGameObjectWithTag("SwitchAudio").GetComponent<AudioSource>();
        removeAudio = GameObject.FindGameObjectWithTag("RemoveAudio").GetComponent<AudioSource>();
        placeAudio = GameObject.FindGameObjectWithTag("PlaceAudio").GetComponent<AudioSource>();
        levelText = GameObject.FindGameObjectWithTag("LevelName").GetComponent<Text>();

        menuButtonClickSource = gameObject.AddComponent<AudioSource>();
        menuButtonClickSource.playOnAwake = false;
        menuButtonClickSource.clip = Resources.Load<AudioClip>("Audio/FX/UI/SFX_UI_Enter_01");

        SpawnPosition = GameObject.FindGameObjectWithTag("Respawn");

        #endregion

        #region Sound Settings

        // On first run the stored volumes are seeded from the sliders' Inspector values; after
        // that, the stored values set the sliders.
        if (!PlayerPrefs.HasKey(musicVolume))
        {
            PlayerPrefs.SetFloat(musicVolume, musicSlider.value);
        }


        if (!PlayerPrefs.HasKey(soundVolume))
        {
            PlayerPrefs.SetFloat(soundVolume, soundSlider.value);
        }

        musicSlider.value = PlayerPrefs.GetFloat(musicVolume);
        soundSlider.value = PlayerPrefs.GetFloat(soundVolume);

        switchAudio.volume = soundSlider.value;
        removeAudio.volume = soundSlider.value;
        placeAudio.volume = soundSlider.value;

        musicAudio.volume = musicSlider.value;

        menuButtonClickSource.volume = soundSlider.value;

        #endregion

        // Starts one coroutine for each player found at start; Reset starts another one for a
        // respawned player.
        for (int i = 0; i < player.Count; i++)
        {
            StartCoroutine(Cycle(player[i]));
        }
    }

    /// <summary>
    /// The first wait is a random time from 0 up to one interval, so players started in the same
    /// frame pulse at staggered moments. The loop has no exit of its own. It runs until the
    /// coroutine is stopped or this GameObject is deactivated or destroyed.
    /// </summary>
    public IEnumerator Cycle(Magnet_Player magnetPlayer)
    {
        bool isFirst = true;
        while (true)
        {
            if (isFirst)
            {
                isFirst = false;
                yield return new WaitForSeconds(Random.Range(0, cycleInterval));
            }

            ApplyMagneticForce(magnetPlayer);
            yield return new WaitForSeconds(cycleInterval);
        }
    }

    /// <summary>
    /// The lists are refreshed on every pulse, so magnets added or removed after Start are counted.
    /// The force from each other magnet is its multiplier times both charges over distance squared,
    /// pointing from that magnet toward the player. So like charges push the player away and
    /// opposite charges pull it in. Example: multiplier 10000, charges 1 and -1 and distance 2 give
    /// -2500; times 0.01, that is a pull of 25 toward the other magnet.
    /// </summary>
    void ApplyMagneticForce(Magnet_Player magnetPlayer)
    {
        magnet = new List<Magnet>(FindObjectsOfType<Magnet>());
        player = new List<Magnet_Player>(FindObjectsOfType<Magnet_Player>());

        if (hasLaunched && !isPaused && !stageEnded)
        {
            foreach (Magnet otherMagnet in magnet)
            {
                // Players are Magnets too; this skips the player's own entry.
                if (magnetPlayer == otherMagnet) continue;
                float dist = Vector2.Distance(magnetPlayer.transform.position, otherMagnet.gameObject.transform.position);
                float forceAmount = otherMagnet.GetForceMultiplier() * magnetPlayer.charge * otherMagnet.charge / Mathf.Pow(dist, 2);
                Vector3 direction = magnetPlayer.transform.position - otherMagnet.transform.position;
                direction.Normalize();
                // Each magnet's force stands on its own; only a magnet in range applies it.
                Vector3 force = forceAmount * direction * cycleInterval;
                // Zero distance gives a NaN direction or infinite force; that magnet's force is
                // dropped in that case.
                if (float.IsNaN(force.x)) force = Vector3.zero;

                // Range is the other magnet's distanceEffect, not the player's, and a distance
                // exactly equal to it adds nothing.
                if (dist < otherMagnet.distanceEffect)
                {
                    magnetPlayer.rb.AddForce(force);
                }
            }
        }
    }

    /// <summary>
    /// Pausing affects only player[0]. Its velocity is captured on the first paused step and set to
    /// zero on every paused step. The first unpaused step restores the captured velocity once.
    /// </summary>
    private void FixedUpdate()
    {
        if (isPaused == false)
        {
            if (isStored == true)
            {
                player[0].rb.velocity = storedVelocity;
                isStored = false;
            }
        }
        else if (isPaused == true)
        {
            if (isStored == false)
            {
                storedVelocity = player[0].rb.velocity;
                isStored = true;
            }
            player[0].rb.velocity = Vector3.zero;
        }


    }

    // Update is called once per frame
    void Update()
    {
        // Before launch the spawn area is shown, and after launch it is hidden; while paused, the
        // pause branch below hides it.
        if (hasLaunched == true && !isPaused)
        {
            magnetSpawnArea.SetActive(false);
        }

        if (hasLaunched == false && !isPaused)
        {
            magnetSpawnArea.SetActive(true);
        }


        // Once stageEnded is set, this branch runs every frame. It clears all three star objects
        // before showing the current count, so the display follows StageParameters.
        if (stageEnded == true)
        {
            Interface.SetActive(false);
            PauseMenu.SetActive(false);
            magnetSpawnArea.SetActive(false);

            ResultsScreen.SetActive(true);

            CycleStarsOff();
            StarsDisplay(stageParameters.GetStarCount());
        }
        else
        {
            if (isPaused == true)
            {
                PauseMenu.SetActive(true);
                magnetSpawnArea.SetActive(false);
            }
            else
            {
                PauseMenu.SetActive(false);
                ResultsScreen.SetActive(false);
            }
        }


        // Slider values become whole percents by truncation; 0.456 shows as 45%.
        int musicVolumeValue = (int)(musicSlider.value * 100);
        int soundVolumeValue = (int)(soundSlider.value * 100);

        musicValue.text = musicVolumeValue + "%";
        soundValue.text = soundVolumeValue + "%";


        switchAudio.volume = soundSlider.value;
        removeAudio.volume = soundSlider.value;
        placeAudio.volume = soundSlider.value;

        musicAudio.volume = musicSlider.value;

        menuButtonClickSource.volume = soundSlider.value;

        // Volumes are written to PlayerPrefs every frame, so a slider change is stored without any
        // separate call here.
        PlayerPrefs.SetFloat(musicVolume, musicSlider.value);
        PlayerPrefs.SetFloat(soundVolume, soundSlider.value);

        levelText.text = SceneManager.GetActiveScene().name;
    }

    #endregion

    #region Launch & Pause

    // Public Launch command to be 
    //  used on a button.
    public void OnLaunch()
    {
        hasLaunched = true;
    }

    //Pause the game
    public void OnPause()
    {
        // Each call flips the pause state, so one button both pauses and resumes.
        isPaused = !isPaused;
    }

    //End the stage
    public void StageEnded()
    {
        stageEnded = true;
    }

    public bool StageHasEnded()
    {
        return stageEnded;
    }

    //Open the MainMenu
    public void Button_MainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Called on a pitfall. It clears hasLaunched, which stops the forces and brings back the spawn
    /// area, and hides the Start-tagged object, which must be active to be found. It then spawns
    /// respawnPlayer at the Respawn-tagged position and makes the new Magnet_Player player[0], the
    /// one pause handling uses, with its own force coroutine.
    /// </summary>
    public void Reset()
    {
        #region Respawning

        resetCount++;

        GameObject startButton = GameObject.FindGameObjectWithTag("Start");

        //UI Resetting
        hasLaunched = false;
        startButton.SetActive(false);

        GameObject go = Instantiate(respawnPlayer, SpawnPosition.transform.position, Quaternion.identity);
        player[0] = go.GetComponentInChildren<Magnet_Player>();

        StartCoroutine(Cycle(player[0]));

        #endregion
    }

    #endregion

    #region Star Score

    private void CycleStarsOff()
    {
        oneStar.SetActive(false);
        twoStars.SetActive(false);
        threeStars.SetActive(false);
    }

    /// <summary>
    /// A value outside 1 to 3 leaves every star object off, the same as 0.
    /// </summary>
    private void StarsDisplay(int _value)
    {
        switch (_value)
        {
            case 0:
                break;
            case 1:
                oneStar.SetActive(true);
                break;
            case 2:
                twoStars.SetActive(true);
                break;
            case 3:
                threeStars.SetActive(true);
                break;
        }
    }

    #endregion

    /// <summary>
    /// Plays the clip loaded from Resources in Start, at the current sound slider volume.
    /// </summary>
    public void ButtonClickSound()
    {
        menuButtonClickSource.Play();
    }
}
