// Stand-in for the Unity engine's platform services: Time, Input (fed by Host.SetTouch), Screen,
// Application (levels come from Host.LevelBuilder), PlayerPrefs (kept in a file), Resources (blank
// placeholders for the missing art), GUI and the iOS keyboard (fed by Host.typedText), Debug, and
// WWW / WWWForm, which make real HTTP requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale = 1;

        internal static void Advance(float dt)
        {
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; timeScale = 1; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>One finger, which the engine also reports as the mouse (as it does on iOS).</summary>
    public static class Input
    {
        static Touch[] current = new Touch[0];

        internal static void Update()
        {
            Vector2? f = Host.finger;
            // Lifting the finger just empties the list, so no touch ever reports Ended or
            // Canceled; Unity gives the lifted touch the phase Ended for one frame.
            if (f == null) { current = new Touch[0]; return; }
            Touch t = new Touch { position = f.Value };
            if (current.Length == 0) t.phase = TouchPhase.Began;
            else t.phase = (f.Value - current[0].position).magnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
            current = new Touch[] { t };
            mousePosition = f.Value;
        }

        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) { return button == 0 && current.Length > 0; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes that any code may overwrite; Unity's Screen.width and Screen.height are
        /// read-only and report the real display.
        /// </summary>
        public static int width = 960;
        public static int height = 640;
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.IPhonePlayer;
        public static string loadedLevelName = string.Empty;

        /// <summary>A setting: the environment variable INTERNET ("wifi", the default, "carrier" or "none").</summary>
        public static NetworkReachability internetReachability = Reachability(Environment.GetEnvironmentVariable("INTERNET"));

        static NetworkReachability Reachability(string setting)
        {
            switch (setting)
            {
                case "none": return NetworkReachability.NotReachable;
                case "carrier": return NetworkReachability.ReachableViaCarrierDataNetwork;
                default: return NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        public static void LoadLevel(string name) { Host.LoadLevel(name, false); }
        public static void LoadLevelAdditive(string name) { Host.LoadLevel(name, true); }
    }

    /// <summary>Kept in a JSON file, written at every change. The path is a setting: the environment
    /// variable PLAYERPREFS, or playerprefs.json in the current folder.</summary>
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> values;

        public static string path
        {
            get { return file ?? (file = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.json"); }
            set { file = value; values = null; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                return values;
            }
        }

        static string Get(string key, string prefix) { string v; return Values.TryGetValue(key, out v) && v.StartsWith(prefix) ? v.Substring(2) : null; }

        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
        public static float GetFloat(string key) { return GetFloat(key, 0); }
        public static float GetFloat(string key, float defaultValue) { string v = Get(key, "f:"); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return Get(key, "s:") ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
    }

    public static class Resources
    {
        /// <summary>The art is missing: every load gives a blank placeholder of the asked type.</summary>
        public static Object Load(string path, Type type)
        {
            // Only Texture2D or one of its base types gives a placeholder; any other asked type
            // gives null, where Unity would return the asset found at the path.
            if (!type.IsAssignableFrom(typeof(Texture2D))) return null;
            return new Texture2D { name = path };
        }

        /// <summary>
        /// Does nothing here; Unity frees the assets no longer referenced.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class GUI
    {
        internal static string typed;
        /// <summary>
        /// Label, SetNextControlName and FocusControl have empty bodies: nothing is drawn, named or
        /// focused, unlike Unity's GUI.
        /// </summary>
        public static void Label(Rect position, string text) { }
        public static void SetNextControlName(string name) { }
        public static void FocusControl(string name) { }

        /// <summary>Returns what was typed at the start, once, in place of the field's text.</summary>
        public static string TextField(Rect position, string text, int maxLength, string style)
        {
            if (typed == null) return text;
            text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
            typed = null;
            return text;
        }
    }

    public enum iPhoneKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
    public enum iPhoneGeneration { Unknown, iPhone, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPad1Gen, iPhone4, iPodTouch4Gen, iPad2Gen, iPhone4S, iPad3Gen, iPhone5, iPodTouch5Gen, iPadMini1Gen, iPad4Gen, iPodTouch, iPad }

    public static class iPhoneSettings
    {
        public static iPhoneGeneration generation = iPhoneGeneration.iPhone4;
    }

    /// <summary>The on-screen keyboard: the text typed at the start lands in the open keyboard and
    /// closes it (done).</summary>
    public class iPhoneKeyboard
    {
        static iPhoneKeyboard open;
        public string text = string.Empty;
        public bool done;

        public static iPhoneKeyboard Open(string text, iPhoneKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert, string placeholder)
        {
            // Every argument but text is ignored and nothing is shown; the keyboard stays open,
            // not done, until Type is called.
            return open = new iPhoneKeyboard { text = text };
        }

        internal static void Type(string text)
        {
            if (open == null || open.done) return;
            open.text = text;
            open.done = true;
            GUI.typed = null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
    }

    /// <summary>A real HTTP request (a POST with a form) made in the background; isDone once
    /// answered, with error set when it fails.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<string> request;
        string failure;

        public WWW(string url, WWWForm form)
        {
            request = Fetch(url, form);
        }

        async Task<string> Fetch(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                string body = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                return body;
            }
            catch (Exception e) { failure = e.Message; return string.Empty; }
        }

        public bool isDone { get { return request.IsCompleted; } }
        public string error { get { return isDone ? failure : null; } }
        public string text { get { return isDone ? request.Result : string.Empty; } }
    }
}
