// Stand-in for the rest of the Unity engine the scripts call: Debug (to the console), Application's
// reachability (the machine's network interfaces, or off when the host says so), PlayerPrefs (one
// plain file), Input (keys and a pointer the host sets), and renderers, particles, sounds and
// canvases that only keep their state: nothing is drawn and no sound device is used.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        /// <summary>
        /// Draws nothing here, unlike Unity, which shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability
        {
            get
            {
                return !Engine.networkOff && NetworkInterface.GetIsNetworkAvailable()
                    ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
        }
    }

    /// <summary>Kept in one plain JSON file, written on every change.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string _path = Environment.GetEnvironmentVariable("TANKERS_PREFS") ??
            System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Tankers", "playerprefs.json");

        /// <summary>The file's path; setting it reads that file next time.</summary>
        public static string path { get { return _path; } set { _path = value; store = null; } }

        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(_path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(_path)) : new Store();
                return store;
            }
        }

        /// <summary>
        /// Writes the whole file on each SetInt or SetString here, while Unity keeps changes in
        /// memory until PlayerPrefs.Save or quitting.
        /// </summary>
        static void Save()
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(_path)));
            File.WriteAllText(_path, JsonSerializer.Serialize(Data));
        }

        public static int GetInt(string key, int defaultValue = 0) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Data.strings.Remove(key); Data.ints[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "") { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Data.ints.Remove(key); Data.strings[key] = value; Save(); }
    }

    /// <summary>
    /// Only these five keys exist here; Unity's KeyCode has many more.
    /// </summary>
    public enum KeyCode { Alpha1, UpArrow, RightArrow, LeftArrow, DownArrow }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
        /// <summary>
        /// Any button number gives the same held state here, unlike Unity, which tells the buttons
        /// apart.
        /// </summary>
        public static bool GetMouseButton(int button) { return Engine.pointerHeld; }
        /// <summary>Measured from where the held press began.</summary>
        public static Vector3 mousePosition { get { return Engine.pointer; } }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] private Material sharedMaterial = new Material();
        [NonSerialized] private Material own;
        /// <summary>This renderer's own copy of its material.</summary>
        public Material material
        {
            get { if (own == null) own = new Material(sharedMaterial); return own; }
            set { sharedMaterial = value; own = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here; in Unity it is the clip's real length.
        /// </summary>
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop, mute;
        [NonSerialized] private bool playing;
        [NonSerialized] private double startAt;

        public bool isPlaying { get { return playing && (loop || clip == null || Engine.time < startAt + clip.length); } }
        public void Play() { PlayDelayed(0); }
        public void PlayDelayed(float delay) { playing = true; startAt = Engine.time + delay; }
        public void Stop() { playing = false; }
    }

    public class Canvas : Behaviour { }
}
