/*
 * Tracks whether a level was passed or failed, shows the matching result, pause and loading
 * panels, and changes scene with an async load. Other scripts reach it through the static
 * instance. Completing a level can raise a saved unlock counter in PlayerPrefs, and each of the
 * two modes has its own pair of keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameManager : MonoBehaviour
{
    public GameObject[] Players;
    public GameObject[] Controllers;

    public static GameManager instance;
    public GameObject levelcompletepanel;
    public GameObject levelfailpanel;
    public GameObject pausepanel;
    public GameObject loading;
    public Slider loadingBar;
    public GameObject objectives;

    AsyncOperation async;
    void Awake()
    {
        // Keeps the first instance that registers, and a later one does not replace it.
        if (instance == null) {
            instance = this; }
    }

    void Start() {
    }

    bool isfail;
    bool ispass;
    /// <summary>
    /// Once one outcome is set, the other result panel is hidden every frame, so both panels never
    /// stay visible together.
    /// </summary>
    void Update()
    {
        if (isfail) {
            levelcompletepanel.SetActive(false); }
        if (ispass) {
            levelfailpanel.SetActive(false); }
    }

    IEnumerator LoadScene(string scene)
    {
        async = SceneManager.LoadSceneAsync(scene);
        // Time scale is global and carries into the loaded scene, so it is reset after any pause
        // or freeze.
        Time.timeScale = 1;

        while (!async.isDone)
        {
            // Progress runs from 0 toward 1 and updates the bar once per frame until the load
            // finishes.
            if (loadingBar)
                loadingBar.value = async.progress;
            yield return null;
        }
    }

    public void levelfailmethod()
    {
        if (!isfail) {
            isfail = true;
            levelfailpanel.SetActive(true);
        }
    }

    public void levelcompletemethod()
    {
        if(PlayerPrefs.GetInt("Mode") == 0)
        {
            // Unlocks the next level only when the level being played equals the highest unlocked
            // one and that is below 10. For example, CLevel 4 and Level 4 raise Level to 5, and
            // repeat calls then no longer match.
            if(PlayerPrefs.GetInt("CLevel") == PlayerPrefs.GetInt("Level") && PlayerPrefs.GetInt("Level") < 10)
            {
                PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
            }
        }
        
        if (PlayerPrefs.GetInt("Mode") == 1)
        {
            if (PlayerPrefs.GetInt("CLevelfps") == PlayerPrefs.GetInt("Levelfps") && PlayerPrefs.GetInt("Levelfps") < 10)
            {
                PlayerPrefs.SetInt("Levelfps", PlayerPrefs.GetInt("Levelfps") + 1);
            }
        }

        if (!ispass) {
            ispass = true;
            levelcompletepanel.SetActive(true);
        }
    }

    /// <summary>
    /// Picks the level-selection scene that belongs to the current mode.
    /// </summary>
    public void ok()
    {
        levelfailpanel.SetActive(false);
        levelcompletepanel.SetActive(false);
        
        if(PlayerPrefs.GetInt("Mode") == 0)
            StartCoroutine(LoadScene("LevelSelection"));
        if (PlayerPrefs.GetInt("Mode") == 1)
            StartCoroutine(LoadScene("LevelSelection2"));
    }

    public void objok()
    {
        for (int i = 0; i < 10; i++)
        {
            objectives.SetActive(false);
            LevelManager.instance.istimer = true;
        }
    }

    public void PauseMethod()
    {
        pausepanel.SetActive(true);
        LevelManager.instance.istimer = false;
    }

    public void resumeMethod()
    {
        pausepanel.SetActive(false);
        LevelManager.instance.istimer = true;
    }

    public void restartMethod()
    {
        loading.SetActive(true);
        StartCoroutine(LoadScene("Gameplay"));
    }

    public void exitMethod()
    {
        loading.SetActive(true);
        StartCoroutine(LoadScene("MainMenu"));
    }
}
