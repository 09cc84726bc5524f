/*
 * Runs the in-level flow: reads the mode and selected level from PlayerPrefs, checks the score
 * from WeaponEffects against the level's target each frame, and handles pause, resume, quit, fail,
 * home and restart with panel toggles, audio and Time.timeScale. Completion goes through
 * GameManager.instance. Scene changes use an async load that first restores normal time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManagerScript : MonoBehaviour
{
    public static GameManagerScript instance;

    public GameObject LevelCompletePanel;
    public GameObject LevelFailPanel;
    public GameObject PausePanel;
    public GameObject ObjectivePanel;
    public GameObject LoadingImage;
    public GameObject gameplaypanel;
    public GameObject trackpad;
    public GameObject quitpanel;
    public int TotalKills = 50;

    public GameObject[] Levels;
    public Transform[] PlayerPositions;

    public string[] ObjectiveMissions;
    public Text ObjectiveText;

    public GameObject Player;

    internal int TargetKills = 0;
    internal int CurrentLevel;
    internal int remaining = 0;

    public AudioSource tap;
    public AudioSource BgSound;
    public AudioSource completesound;
    public AudioSource failsound;

    public Text remainingkill;

    public Camera playercam;

    AsyncOperation async;

    void Awake()
    {
        // Always overwrites the static reference, so other scripts reach the most recently
        // awakened copy.
        instance = this;

        // CurrentLevel indexes TotalpointsEachLevel. Mode 1 turns a one-based selection into an
        // index, so SelectedLevelFPS 3 gives 2, and with any other mode it stays 0.
        if (PlayerPrefs.GetInt("Mode") == 0)
            CurrentLevel = PlayerPrefs.GetInt("SelectedLevel");
        if (PlayerPrefs.GetInt("Mode") == 1)
            CurrentLevel = PlayerPrefs.GetInt("SelectedLevelFPS") - 1;
    }

    void Start()
    {
        LevelManager.instance.istimer = true;

        // An unset key reads as 0, so on a first run the FPS counter starts at 10.
        if (PlayerPrefs.GetInt("LevelFPS") == 0)
            PlayerPrefs.SetInt("LevelFPS", 10);

        Debug.Log("LEVEL PREF="+ PlayerPrefs.GetInt("Level"));
        Debug.Log("LEVELFPS PREF="+ PlayerPrefs.GetInt("LevelFPS"));

        // Play starts almost frozen, and a later call that sets the scale back to 1, such as
        // CloseDailogue, resumes it.
        Time.timeScale = 0.0000001f;

        BgSound.volume = PlayerPrefs.GetFloat("Music");
        tap.volume = PlayerPrefs.GetFloat("Sounds");
    }

    public int[] TotalpointsEachLevel;
    public Text TargetpointsEachLevel;
    void Update()
    {
        TargetpointsEachLevel.text = TotalpointsEachLevel[CurrentLevel].ToString();
        // While the score equals the target, completion is requested every frame, and the repeat
        // guards in GameManager keep it from re-unlocking.
        if (WeaponEffects.instance.score == TotalpointsEachLevel[CurrentLevel])
        {
            GameManager.instance.levelcompletemethod();
        }
       
        // While Escape is held, the quit panel opens and time stops, and no() undoes both.
        if (ControlFreak2.CF2Input.GetKey(KeyCode.Escape))
        {
            quitpanel.SetActive(true);
            gameplaypanel.SetActive(false);
            trackpad.SetActive(false);
            Time.timeScale = 0;
        }
    }

    IEnumerator LoadScene(string scene)
    {
        async = SceneManager.LoadSceneAsync(scene);
        Time.timeScale = 1;

        while (!async.isDone)
        {
            yield return null;
        }
    }

    public void PauseMethod()
    {
        tap.Play();
        BgSound.Stop();
        gameplaypanel.SetActive(false);
        trackpad.SetActive(false);
        Time.timeScale = 0f;
        PausePanel.SetActive(true);
    }

    public void ResumeMethod()
    {
        tap.Play();
        BgSound.Play();
        gameplaypanel.SetActive(true);
        trackpad.SetActive(true);
        Time.timeScale = 1f;
        PausePanel.SetActive(false);
    }


    public void LevelCompleteMethod()
    {
        Time.timeScale = 0.00001f;
        if (PlayerPrefs.GetInt("Mode") == 0)
        {
            // Unlocks the next level only when the played index matches the saved counter and the
            // counter is below 9. In Mode 1 the index is offset by 9, so CurrentLevel 12 with
            // LevelFPS 3 raises it to 4.
            if (CurrentLevel == PlayerPrefs.GetInt("Level") && PlayerPrefs.GetInt("Level") < 9)
            {
                PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
            }
           
        }
        if (PlayerPrefs.GetInt("Mode") == 1)
        {
            if (CurrentLevel - 9 == PlayerPrefs.GetInt("LevelFPS") && PlayerPrefs.GetInt("LevelFPS") < 9)
            {
                PlayerPrefs.SetInt("LevelFPS", PlayerPrefs.GetInt("LevelFPS") + 1);
            }
        }
        LevelCompletePanel.SetActive(true);
    }

    public void NextLevelMethod()
    {
        if (PlayerPrefs.GetInt("Mode") == 0)
            StartCoroutine(LoadScene("LevelSelection"));
        if (PlayerPrefs.GetInt("Mode") == 1)
            StartCoroutine(LoadScene("LevelSelection2"));

    }

    public void LevelFailMethod()
    {
        BgSound.Stop();
        failsound.Play();

        LevelFailPanel.SetActive(true);
        gameplaypanel.SetActive(false);
        trackpad.SetActive(false);
        // The ad delay uses real time because the next line sets the time scale to 0, which would
        // stall a scaled wait.
        StartCoroutine(ShowAds());
        Time.timeScale = 0f;
    }

    IEnumerator ShowAds()
    {
        yield return new WaitForSecondsRealtime(3f);
        AdManager.instance.ShowUnityAd();
    }


    public void HomeMethod()
    {
        tap.Play();
        AdManager.instance.ShowUnityAd();
        LoadingImage.SetActive(true);
        StartCoroutine(LoadScene("MainMenu"));
    }

    public void RestartMethod()
    {
        tap.Play();
        LoadingImage.SetActive(true);
        AdManager.instance.ShowUnityAd();
        StartCoroutine(LoadScene("Gameplay"));
    }

    /// <summary>
    /// Closes whichever panel is passed in and returns to play at full speed.
    /// </summary>
    public void CloseDailogue(GameObject Gm)
    {
        tap.Play();
        Gm.SetActive(false);
        gameplaypanel.SetActive(true);
        trackpad.SetActive(true);
        Time.timeScale = 1f;
    }

    public void yes()
    {
        Application.Quit();
    }

    public void no()
    {
        quitpanel.SetActive(false);
        gameplaypanel.SetActive(true);
        trackpad.SetActive(true);
        Time.timeScale = 1;
    }
}
