// A stand-in for the Unity engine, not Unity itself: time, input, logging, sound, sprites,
// animation, resources, the GUI and scene loading, as the game's scripts call them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
    }

    public enum KeyCode { A, D, W, S, E, LeftShift, LeftArrow, RightArrow, UpArrow, DownArrow, Space, Slash, Escape }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.keysNow.Contains(key);
        public static bool GetKeyDown(KeyCode key) => GetKey(key) && !Engine.keysBefore.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Draws nothing, unlike Unity, which draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake;

        void Awake()
        {
            if (playOnAwake)
                Play();
        }

        public void Play() => PlayOneShot(clip);
        /// <summary>
        /// Only prints the clip's name, unlike Unity, which plays the audio.
        /// </summary>
        public void PlayOneShot(AudioClip sound) => Console.WriteLine("play " + sound?.name);
    }

    public class SpriteRenderer : Component
    {
        public bool flipX;
    }

    public class Animator : Behaviour
    {
        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => Values[name] = value;
        public void SetFloat(string name, float value) => Values[name] = value;
        public void SetInteger(string name, int value) => Values[name] = value;
        public void SetTrigger(string name) => Values[name] = true;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Engine.resources.TryGetValue(path, out Object found) ? found as T : null;
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class GUILayout
    {
        public static void Label(string text) => Engine.Gui.Add(text);

        public static bool Button(string text)
        {
            Engine.Gui.Add("[" + text + "]");
            if (Engine.Click != text)
                return false;
            Engine.Click = null;
            return true;
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// The float range never reaches max here, since NextDouble stays below 1; Unity's float
        /// Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int index) => Engine.sceneToLoad = index;

        public static void LoadScene(string name)
        {
            int index = Engine.scenes.FindIndex(s => s.name == name);
            if (index < 0)
                Debug.Log("Scene '" + name + "' couldn't be loaded");
            else
                LoadScene(index);
        }
    }
}
