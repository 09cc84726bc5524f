// Example host doing Unity's part: builds the Gameplay scene, steps frames, delivers clicks and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Gameplay scene as the editor wires it; Scene is the scene loaded last.
/// </summary>
public static class GameplayScene
{
    /// <summary>
    /// Rebuilt by Loaded on each Gameplay load; loading another scene leaves the previous, now
    /// destroyed, panels here.
    /// </summary>
    public static Dictionary<string, GameObject> Panels;
    /// <summary>
    /// Name given to the latest sceneLoaded; Main stops reading input once it is not Gameplay.
    /// </summary>
    public static string Scene;

    static GameplayScene()
    {
        // Subscribed before Main or Open can run, so the LoadScene in Open reaches Loaded
        // synchronously.
        SceneManager.sceneLoaded += Loaded;
    }

    /// <summary>
    /// Arguments are NAME=VALUE prefs; each input line is then one Act, echoed with the Status
    /// after it.
    /// </summary>
    public static void Main(string[] args)
    {
        Open(args);
        Console.WriteLine("start: " + Status());
        for (string line; Scene == "Gameplay" && !Application.hasQuit && (line = Console.ReadLine()) != null;)
        {
            Act(line);
            Console.WriteLine(line + ": " + Status());
        }
        if (Application.hasQuit)
            Console.WriteLine("Application quit");
    }

    /// <summary>
    /// Sets prefs given as NAME=VALUE, loads the Gameplay scene and runs its first frame.
    /// </summary>
    public static void Open(params string[] prefs)
    {
        foreach (var pref in prefs.Select(p => p.Split('=')))
        {
            // Whole numbers become ints and others floats: Music=0.5 and Sounds=1.0 are floats,
            // Level=2 is an int; GetInt on a float pref, or GetFloat on an int one, reads 0.
            if (int.TryParse(pref[1], out var whole))
                PlayerPrefs.SetInt(pref[0], whole);
            else
                PlayerPrefs.SetFloat(pref[0], float.Parse(pref[1], CultureInfo.InvariantCulture));
        }
        // LoadScene destroys every object and calls Loaded at once; the Step then runs Start and
        // the first Update of the new behaviours, with the prefs already set.
        SceneManager.LoadScene("Gameplay");
        PlayerLoop.Step();
    }

    static void Loaded(string scene)
    {
        Scene = scene;
        if (scene != "Gameplay")
            return;
        // All begin active; hiding five leaves objectives, gameplay and trackpad shown at start.
        Panels = new[] { "complete", "fail", "pause", "objectives", "loading", "gameplay", "trackpad", "quit" }
            .ToDictionary(name => name, name => new GameObject());
        foreach (var hidden in new[] { "complete", "fail", "pause", "loading", "quit" })
            Panels[hidden].SetActive(false);
        // Every behaviour sits on this one object and runs each frame in creation order;
        // AddComponent calls Awake at once, setting the LevelManager, WeaponEffects and AdManager
        // instances before GameManager exists.
        var game = new GameObject();
        game.AddComponent<LevelManager>();
        game.AddComponent<WeaponEffects>();
        game.AddComponent<AdManager>();
        var manager = game.AddComponent<GameManager>();
        manager.levelcompletepanel = Panels["complete"];
        manager.levelfailpanel = Panels["fail"];
        manager.pausepanel = Panels["pause"];
        manager.objectives = Panels["objectives"];
        manager.loading = Panels["loading"];
        manager.loadingBar = new GameObject().AddComponent<Slider>();
        var script = game.AddComponent<GameManagerScript>();
        script.LevelCompletePanel = Panels["complete"];
        script.LevelFailPanel = Panels["fail"];
        script.PausePanel = Panels["pause"];
        script.ObjectivePanel = Panels["objectives"];
        script.LoadingImage = Panels["loading"];
        script.gameplaypanel = Panels["gameplay"];
        script.trackpad = Panels["trackpad"];
        script.quitpanel = Panels["quit"];
        script.TargetpointsEachLevel = new GameObject().AddComponent<Text>();
        script.tap = game.AddComponent<AudioSource>();
        script.BgSound = game.AddComponent<AudioSource>();
        script.completesound = game.AddComponent<AudioSource>();
        script.failsound = game.AddComponent<AudioSource>();
        // Mode 1 reaches CurrentLevel 12 and beyond.
        script.TotalpointsEachLevel = Enumerable.Range(1, 20).Select(level => level * 100).ToArray();
    }

    /// <summary>
    /// Runs one action (a button click, score, key or frames; see README), then steps a frame.
    /// </summary>
    public static void Act(string line)
    {
        // Empty entries are dropped, so extra spaces are harmless; a blank line has no words[0]
        // and throws.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var frames = 1;
        if (words[0] == "score")
            WeaponEffects.instance.score = int.Parse(words[1]);
        else if (words[0] == "key")
            ControlFreak2.CF2Input.heldKeys.Add(Enum.Parse<KeyCode>(words[1]));
        else if (words[0] == "frames")
            frames = int.Parse(words[1]);
        else
        {
            // Otherwise the line is Type.Method plus panel names: GameManagerScript.CloseDailogue
            // objectives calls CloseDailogue(Panels["objectives"]) on the type's static instance
            // field, with the type found by full name in GameManager's assembly.
            var button = words[0].Split('.');
            var type = typeof(GameManager).Assembly.GetType(button[0]);
            var target = type.GetField("instance").GetValue(null);
            type.GetMethod(button[1]).Invoke(target, words.Skip(1).Select(panel => Panels[panel]).ToArray());
        }
        for (var i = 0; i < frames; i++)
            PlayerLoop.Step();
        ControlFreak2.CF2Input.heldKeys.Clear();
    }

    public static string Status()
    {
        // Levelfps and LevelFPS are separate keys; a missing or float pref shows as 0.
        var prefs = new[] { "Level", "Levelfps", "LevelFPS" }.Select(key => $" {key}={PlayerPrefs.GetInt(key)}");
        return $"panels={string.Join(",", Panels.Where(p => p.Value.activeSelf).Select(p => p.Key))}"
            + $" target={GameManagerScript.instance.TargetpointsEachLevel.text} score={WeaponEffects.instance.score}"
            + $" istimer={LevelManager.instance.istimer} timeScale={Time.timeScale}"
            + $" loading={GameManager.instance.loadingBar.value} scene={Scene}" + string.Concat(prefs);
    }
}
