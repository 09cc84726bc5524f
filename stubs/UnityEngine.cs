// Stand-in for the Unity engine, which is not rebuilt: only what the scripts call, and a player
// loop that a host builds a scene for and steps one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
#pragma warning disable CS0660, CS0661

namespace UnityEngine
{
    /// <summary>
    /// Base of scene objects; a destroyed object tests false and compares equal to null.
    /// </summary>
    public class Object
    {
        internal static List<Object> all = new List<Object>();
        bool destroyed;

        public Object() => all.Add(this);

        internal static void DestroyAll()
        {
            all.ForEach(o => o.destroyed = true);
            all.Clear();
        }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object x, Object y) => x ? ReferenceEquals(x, y) : !y;
        public static bool operator !=(Object x, Object y) => !(x == y);
    }

    public class GameObject : Object
    {
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }
    }

    public class Component : Object
    {
        internal GameObject gameObject;
    }

    public class Transform : Component { }

    public class Camera : Component { }

    public class AudioSource : Component
    {
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class MonoBehaviour : Component
    {
        bool started;
        readonly List<IEnumerator> routines = new List<IEnumerator>();

        /// <summary>
        /// Runs the routine up to its first yield; the player loop resumes it once a frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add(routine);
        }

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(this, null);

        internal void Frame()
        {
            if (!started)
            {
                started = true;
                Call("Start");
            }
            Call("Update");
        }

        internal void Resume()
        {
            foreach (var routine in routines.ToList())
                if (!(routine.Current is WaitForSecondsRealtime wait && wait.until > Time.realtime) && !routine.MoveNext())
                    routines.Remove(routine);
        }
    }

    /// <summary>
    /// The player loop, stepped by the host: a pending scene load, then Start and Update, then
    /// coroutines, for behaviours on active objects.
    /// </summary>
    public static class PlayerLoop
    {
        public static void Step()
        {
            Time.realtime += Time.frameTime;
            SceneManagement.SceneManager.Advance();
            var behaviours = Object.all.OfType<MonoBehaviour>().Where(b => b.gameObject.activeSelf).ToList();
            behaviours.ForEach(b => b.Frame());
            behaviours.ForEach(b => { if (b) b.Resume(); });
        }
    }

    public static class Time
    {
        internal const float frameTime = 0.25f;
        internal static float realtime;
        public static float timeScale = 1f;
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float until;

        public WaitForSecondsRealtime(float time) => until = Time.realtime + time;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key) => prefs.GetValueOrDefault(key) is int value ? value : 0;
        public static float GetFloat(string key) => prefs.GetValueOrDefault(key) is float value ? value : 0f;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool hasQuit { get; private set; }

        public static void Quit() => hasQuit = true;
    }

    public class AsyncOperation
    {
        internal string scene;
        public float progress;
        public bool isDone;
    }

    public enum KeyCode
    {
        Escape = 27
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }

    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// No scene files exist here: a load destroys the scene's objects and tells sceneLoaded the
    /// name, for the host to build that scene.
    /// </summary>
    public static class SceneManager
    {
        static AsyncOperation pending;
        public static event Action<string> sceneLoaded;

        public static AsyncOperation LoadSceneAsync(string sceneName) => pending = new AsyncOperation { scene = sceneName };

        public static void LoadScene(string sceneName)
        {
            pending = null;
            Object.DestroyAll();
            sceneLoaded?.Invoke(sceneName);
        }

        internal static void Advance()
        {
            if (pending == null)
                return;
            pending.progress += 0.25f;
            if (pending.progress < 1f)
                return;
            pending.isDone = true;
            LoadScene(pending.scene);
        }
    }
}
