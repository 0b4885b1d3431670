/*
 * Runs a stage's timer, magnet stock, star rating, saved progress and scene loading. Start looks
 * up UI texts by tag and makes sure a saved star entry exists for the current scene. Each frame,
 * Update advances the timer until the magnet manager reports the stage ended. From then on it
 * awards up to three stars and saves progress, while the counters shown on screen are refreshed
 * continuously. LoadNextScene starts an asynchronous load whose progress OnGUI draws as a bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StageParameters : MonoBehaviour
{

    private Text timerText;

    [SerializeField]
    private float timerTime;

    public int nextStageToUnlock;
    public int nextSceneToLoad;
    /// <summary>
    /// PlayerPrefs key holding the highest stage number unlocked.
    /// </summary>
    private string stageReached = "stageReached";

    public MagnetManager magnetManager;

    private Text numberOfAttempts;

    public float parSeconds;
    public int parAttempts;

    private Text timeValue;
    private Text magnetValue;

    public GameObject loadScreen;
    public GameObject loadIcon;

    public Texture emptyProgressBar;
    public Texture fullProgressBar;

    private AsyncOperation async;

    [SerializeField]
    private int starCount = 0;

    private bool timeStarGiven = false;
    private bool attemptsStarGiven = false;
    private bool completeStarGiven = false;

    public int staticMagnetCount;
    private int staticCount;
    private Text staticMagnets;

    public int electroMagnetCount;
    private int electroCount;
    private Text electroMagnets;

    public int GetStarCount()
    {
        return starCount;
    }

    private void Start()
    {
        timerText = GameObject.FindGameObjectWithTag("TimerText").GetComponent<Text>();
        numberOfAttempts = GameObject.FindGameObjectWithTag("MagnetCountText").GetComponent<Text>();
        staticMagnets = GameObject.FindGameObjectWithTag("StaticMagnetText").GetComponent<Text>();
        electroMagnets = GameObject.FindGameObjectWithTag("ElectroMagnetText").GetComponent<Text>();
        timeValue = GameObject.FindGameObjectWithTag("CompletionTimeValue").GetComponent<Text>();
        magnetValue = GameObject.FindGameObjectWithTag("MagnetsUsedValue").GetComponent<Text>();

        staticCount = staticMagnetCount;
        electroCount = electroMagnetCount;

        timerText.text = "Time: ";

        staticMagnets.text = staticMagnetCount.ToString();
        electroMagnets.text = electroMagnetCount.ToString();

        magnetManager = GetComponent<MagnetManager>();

        loadScreen.SetActive(false);

        // Seeds a zero star score under the scene's name so later reads and comparisons have a
        // value.
        if (PlayerPrefs.HasKey(SceneManager.GetActiveScene().name) == false)
        {
            PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, 0);
        }

        starCount = 0;
    }

    private void Update()
    {
        TimeDisplay();
        MagnetCount();
    }

    private void TimeDisplay()
    {
        if (magnetManager.isPaused == false && magnetManager.StageHasEnded() == false)
        {
            timerTime += Time.deltaTime;

            // Example: 75.4 seconds gives minutes 1 and seconds 15, shown as "Time: 1:15"; 65
            // seconds gives seconds 5, padded to "1:05".
            int minutes = (int)(timerTime / 60);
            int seconds = (int)(timerTime % 60);

            if (seconds < 10)
            {
                timerText.text = "Time: " + minutes.ToString() + ":0" + seconds;
            }
            else
            {
                timerText.text = "Time: " + minutes.ToString() + ":" + seconds;
            }
        }
        
        // After the stage ends this runs every frame, rewriting the results panel and rechecking
        // stars; the timer no longer advances, so the time check gives the same answer each frame.
        if(magnetManager.StageHasEnded() == true)
        {
            int minutes = (int)(timerTime / 60);
            int seconds = (int)(timerTime % 60);

            if (seconds < 10)
            {
                timeValue.text = minutes.ToString() + ":0" + seconds;
            }
            else
            {
                timeValue.text = minutes.ToString() + ":" + seconds;
            }

            // One star for finishing within par resets, one for finishing within par seconds, and
            // one simply for finishing.
            if (magnetManager.GetResetCount() <= parAttempts && attemptsStarGiven == false)
            {
                starCount++;
                attemptsStarGiven = true;
            }

            if (timerTime <= parSeconds && timeStarGiven == false)
            {
                starCount++;
                timeStarGiven = true;
            }

            if(completeStarGiven == false)
            {
                starCount++;
                completeStarGiven = true;
            }

            // GetInt returns 0 for an unset key, so the first completion writes whenever
            // nextStageToUnlock is positive; replaying an earlier stage never lowers it.
            if (nextStageToUnlock > PlayerPrefs.GetInt(stageReached))
            {
                PlayerPrefs.SetInt(stageReached, nextStageToUnlock);
            }

            // Stores the star count under the scene name unless the saved score is higher, so the
            // best result is kept.
            if (PlayerPrefs.GetInt(SceneManager.GetActiveScene().name) <= starCount)
            {
                PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, starCount);
            }

        }
    }

    private void MagnetCount()
    {
        // Both texts show the reset count from the magnet manager; the stock texts mirror the
        // counts the radial menu changes.
        numberOfAttempts.text = "Number of Attempts: " + magnetManager.GetResetCount();

        staticMagnets.text = staticMagnetCount.ToString();
        electroMagnets.text = electroMagnetCount.ToString();

        magnetValue.text = magnetManager.GetResetCount().ToString();
    }

    public void LoadNextScene()
    {
        StartCoroutine(LoadSceneAsync(nextSceneToLoad));
    }

    /// <summary>
    /// Draws nothing until a load has started; after that it draws the progress bar on every GUI
    /// pass.
    /// </summary>
    private void OnGUI()
    {
        if(async != null)
        {
            float displayWidth = 300f;
            float displayHeight = 30f;

            // The 300-pixel bar is centred horizontally, with its top edge three quarters of the
            // way down the screen; at progress 0.5 the filled texture is 150 pixels wide.
            float displayWidthCenter = Screen.width / 2 - displayWidth / 2f;
            float displayHeightCenter = Screen.height - Screen.height / 4;

            // The icon turns by progress × 100 degrees on each GUI call, so it spins faster as
            // loading advances.
            loadIcon.transform.Rotate(0,0,async.progress * 100);

            GUI.DrawTexture(new Rect(displayWidthCenter, displayHeightCenter, displayWidth * async.progress, displayHeight), fullProgressBar);
            // The empty-bar texture is drawn after the filled one, on top of it in the same
            // rectangle.
            GUI.DrawTexture(new Rect(displayWidthCenter, displayHeightCenter, displayWidth, displayHeight), emptyProgressBar);

            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            // Shows progress as a whole percentage, e.g. 0.9 becomes "90%".
            GUI.Label(new Rect(displayWidthCenter, displayHeightCenter, displayWidth, displayHeight), string.Format("{0:N0}%", async.progress * 100));
        }
    }

    /// <summary>
    /// The int overload loads by build index and the string overload by scene name; both show the
    /// load screen first.
    /// </summary>
    IEnumerator LoadSceneAsync(int _value)
    {
        loadScreen.SetActive(true);

        async = SceneManager.LoadSceneAsync(_value);

        yield return async;
    }

    IEnumerator LoadSceneAsync(string _string)
    {
        loadScreen.SetActive(true);

        async = SceneManager.LoadSceneAsync(_string);

        yield return async;
    }
}
