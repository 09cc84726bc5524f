/*
 * Drives the Gameplay scene through GameplayScene.Open and Act, then checks panel visibility,
 * PlayerPrefs, Time.timeScale, instance fields and logged output. Prefs live in a static store
 * that the constructor clears for each test. Within a test they carry over from one Open to the
 * next, so later Opens give only the prefs they change. Each Open destroys the old objects and
 * rebuilds the panels.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, on the Gameplay scene as the example host builds and drives it; one class, so
/// they run one at a time over the engine's static state.
/// </summary>
public class GameplayTests
{
    readonly StringWriter log = new StringWriter();

    public GameplayTests()
    {
        PlayerPrefs.DeleteAll();
        // Captures Debug.Log output, such as Ad shown, for the log assertions.
        Console.SetOut(log);
    }

    static bool Shown(string panel) => GameplayScene.Panels[panel].activeSelf;

    static void Act(params string[] actions) => Array.ForEach(actions, GameplayScene.Act);

    [Fact]
    public void LevelStartReadsThePrefsAndFreezesTimeUntilTheObjectivesClose()
    {
        // TotalpointsEachLevel holds 100, 200, 300 and so on, so a target of 300 for SelectedLevel
        // 2 is its element 2.
        GameplayScene.Open("Mode=0", "SelectedLevel=2", "Music=0.5", "Sounds=1.0");
        Assert.Equal("300", GameManagerScript.instance.TargetpointsEachLevel.text);
        Assert.Equal(10, PlayerPrefs.GetInt("LevelFPS"));
        Assert.Equal(0.5f, GameManagerScript.instance.BgSound.volume);
        Assert.Equal(1f, GameManagerScript.instance.tap.volume);
        Assert.True(LevelManager.instance.istimer);
        Assert.True(Time.timeScale < 0.001f);
        Act("GameManagerScript.CloseDailogue objectives");
        Assert.False(Shown("objectives"));
        Assert.Equal(1f, Time.timeScale);

        // Prefs from the first Open remain; here a LevelFPS already set to 3 is expected to
        // survive the start.
        GameplayScene.Open("Mode=1", "SelectedLevelFPS=13", "LevelFPS=3");
        Assert.Equal("1300", GameManagerScript.instance.TargetpointsEachLevel.text);
        Assert.Equal(3, PlayerPrefs.GetInt("LevelFPS"));
    }

    [Fact]
    public void ScoreEqualToTheTargetCompletesAndUnlocksOnlyFromTheHighestLevel()
    {
        GameplayScene.Open("Mode=0", "SelectedLevel=2", "CLevel=2", "Level=2");
        Act("score 301");
        Assert.False(Shown("complete"));
        // An equal score completes the level, and since CLevel equals the unlocked Level 2, Level
        // rises to 3.
        Act("score 300", "frames 2");
        Assert.True(Shown("complete"));
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));

        // Mode is still 0 from above; playing level 1 below the unlocked 2, or playing at Level
        // 10, leaves Level unchanged.
        foreach (var (played, level) in new[] { (1, 2), (10, 10) })
        {
            GameplayScene.Open("SelectedLevel=2", $"CLevel={played}", $"Level={level}");
            Act("score 300");
            Assert.True(Shown("complete"));
            Assert.Equal(level, PlayerPrefs.GetInt("Level"));
        }

        GameplayScene.Open("Mode=1", "SelectedLevelFPS=3", "CLevelfps=2", "Levelfps=2");
        Act("score 300");
        Assert.Equal(3, PlayerPrefs.GetInt("Levelfps"));
    }

    [Fact]
    public void LevelCompleteMethodUnlocksLevelBelowNineInModeZeroAndLevelFpsFromTheLevelMinusNineInModeOne()
    {
        GameplayScene.Open("Mode=0", "SelectedLevel=4", "Level=4");
        Act("GameManagerScript.LevelCompleteMethod");
        Assert.True(Shown("complete"));
        Assert.Equal(5, PlayerPrefs.GetInt("Level"));

        // Mode 1 with SelectedLevelFPS 13 sets LevelFPS to 13 minus 9, so 3 becomes 4.
        GameplayScene.Open("Mode=1", "SelectedLevelFPS=13", "LevelFPS=3");
        Act("GameManagerScript.LevelCompleteMethod");
        Assert.Equal(4, PlayerPrefs.GetInt("LevelFPS"));

        GameplayScene.Open("Mode=1", "SelectedLevelFPS=5", "Level=4");
        Act("GameManagerScript.LevelCompleteMethod");
        Assert.Equal(4, PlayerPrefs.GetInt("Level"));
    }

    [Fact]
    public void FailingStopsPlayKeepsCompleteOffAndShowsTheAdThreeSecondsLater()
    {
        GameplayScene.Open("Mode=0");
        Act("GameManager.levelfailmethod", "GameManagerScript.LevelFailMethod");
        Assert.True(Shown("fail"));
        Assert.False(Shown("gameplay"));
        Assert.True(GameManagerScript.instance.failsound.isPlaying);
        Assert.Equal(0f, Time.timeScale);
        Act("GameManager.levelcompletemethod", "frames 9");
        Assert.False(Shown("complete"));
        Assert.DoesNotContain("Ad shown", log.ToString());
        // Time.realtime advances 0.25 s a frame whatever timeScale is, so the ten frames above
        // cover 2.5 s and these two pass the 3 s wait.
        Act("frames 2");
        Assert.Contains("Ad shown", log.ToString());
    }

    [Fact]
    public void PauseAndResumeOnBothManagers()
    {
        GameplayScene.Open("Mode=0");
        // GameManagerScript pauses through timeScale and the trackpad; GameManager's pause, below,
        // is checked through istimer instead.
        Act("GameManagerScript.PauseMethod");
        Assert.True(Shown("pause"));
        Assert.False(Shown("trackpad"));
        Assert.Equal(0f, Time.timeScale);
        Act("GameManagerScript.ResumeMethod");
        Assert.False(Shown("pause"));
        Assert.True(Shown("trackpad"));
        Assert.Equal(1f, Time.timeScale);

        Act("GameManager.PauseMethod");
        Assert.True(Shown("pause"));
        Assert.False(LevelManager.instance.istimer);
        Act("GameManager.resumeMethod");
        Assert.False(Shown("pause"));
        Assert.True(LevelManager.instance.istimer);
    }

    [Fact]
    public void EscapeOpensTheQuitDialogWhereNoReturnsAndYesQuits()
    {
        GameplayScene.Open("Mode=0");
        Act("key Escape");
        Assert.True(Shown("quit"));
        Assert.Equal(0f, Time.timeScale);
        Act("GameManagerScript.no");
        Assert.False(Shown("quit"));
        Assert.True(Shown("gameplay"));
        Assert.Equal(1f, Time.timeScale);
        Act("GameManagerScript.yes");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void LeavingLoadsTheSceneForTheButtonAndModeAndARestartPlaysOn()
    {
        // Each row gives space-separated prefs, the button to press and the scene it must reach.
        foreach (var (prefs, button, scene) in new[]
        {
            ("Mode=0", "GameManager.ok", "LevelSelection"),
            ("Mode=1 SelectedLevelFPS=1", "GameManagerScript.NextLevelMethod", "LevelSelection2"),
            ("Mode=0", "GameManagerScript.HomeMethod", "MainMenu"),
            ("Mode=0", "GameManager.exitMethod", "MainMenu"),
            ("Mode=0", "GameManagerScript.RestartMethod", "Gameplay"),
        })
        {
            GameplayScene.Open(prefs.Split(' '));
            var manager = GameManager.instance;
            // The click's own frame plus three more make four Advances of 0.25, enough to finish a
            // LoadSceneAsync; the old GameManager then equals null because the load destroyed it.
            Act(button, "frames 3");
            Assert.Equal(scene, GameplayScene.Scene);
            Assert.True(manager == null);
        }
        // Three pieces means Ad shown was logged twice across the rows.
        Assert.Equal(3, log.ToString().Split("Ad shown").Length);

        GameplayScene.Open("Mode=0", "CLevel=0", "Level=0");
        // Restarting from pause is expected to show loading and restore time, with the bar at 0.25
        // after the click's frame.
        Act("GameManagerScript.PauseMethod", "GameManager.restartMethod");
        Assert.True(Shown("loading"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.25f, GameManager.instance.loadingBar.value);
        // Three more frames finish the reload; SelectedLevel was never set, so it reads 0, and
        // element 0 of the targets is 100, so score 100 completes and Level goes from 0 to 1.
        Act("frames 3", "score 100");
        Assert.True(Shown("complete"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level"));
    }
}
