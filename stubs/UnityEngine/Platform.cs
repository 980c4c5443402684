// Stand-in for the Unity engine, written for this project: input, application, screen, quality,
// audio listener, device info and PlayerPrefs. The host sets what is held, touched and configured.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Space,
        Escape,
        A,
        D,
        J,
        K,
        S,
        W,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public static class Input
    {
        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static Touch[] touches = new Touch[0];

        internal static void Reset()
        {
            held = new HashSet<KeyCode>();
            pressed = new HashSet<KeyCode>();
            touches = new Touch[0];
        }

        internal static void EndFrame()
        {
            pressed.Clear();
        }

        /// <summary>Host: holds or releases a key.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                pressed.Add(key);
            }
            else if (!down)
            {
                held.Remove(key);
            }
        }

        /// <summary>Host: the touches of the coming frames (none to lift every finger).</summary>
        public static void SetTouches(params Touch[] current)
        {
            touches = current;
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        /// <summary>
        /// Each axis jumps straight to -1, 0 or 1 from the held keys, and opposite keys cancel to
        /// 0. Unity's keyboard axes instead ramp towards those values over several frames.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal")
            {
                return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
            }
            if (axisName == "Vertical")
            {
                return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        private static float Axis(KeyCode a, KeyCode b)
        {
            return held.Contains(a) || held.Contains(b) ? 1f : 0f;
        }

        public static bool GetButton(string buttonName)
        {
            if (buttonName == "Jump")
            {
                return held.Contains(KeyCode.Space);
            }
            throw new ArgumentException("Input Button " + buttonName + " is not setup.");
        }

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        English,
        German,
        Russian,
        Spanish,
        Ukrainian,
        Unknown
    }

    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        private static string dataPath;

        public static string productName = "Dino Arcade";
        public static int targetFrameRate = -1;

        /// <summary>Host setting: the device the game runs on.</summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;

        /// <summary>Host setting: NotReachable makes every web request fail.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The save folder; the host sets it, by default a folder of the user's.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), productName);
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // Unity offers no setter. Here, setting the path also drops the loaded PlayerPrefs, so
            // the next read loads PlayerPrefs.json from the new folder.
            set
            {
                dataPath = value;
                PlayerPrefs.Reload();
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only five languages are recognised and every other culture gives Unknown,
                // whereas Unity reports many more languages.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en":
                        return SystemLanguage.English;
                    case "de":
                        return SystemLanguage.German;
                    case "ru":
                        return SystemLanguage.Russian;
                    case "es":
                        return SystemLanguage.Spanish;
                    case "uk":
                        return SystemLanguage.Ukrainian;
                    default:
                        return SystemLanguage.Unknown;
                }
            }
        }

        public static void OpenURL(string url)
        {
            // Only writes the URL to the console, where Unity opens it in the device's browser or
            // matching app.
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        /// <summary>Host settings: the display's size and dpi.</summary>
        public static int displayWidth = 1080;
        public static int displayHeight = 1920;
        public static float dpi = 420f;

        public static int width = 1080;
        public static int height = 1920;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = displayWidth, height = displayHeight }; }
        }

        /// <summary>
        /// The fullscreen argument is ignored and only the two size fields change, whereas Unity
        /// also uses it to set the display mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class QualitySettings
    {
        private static int level = 1;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            // Only stores the index, whereas Unity also applies the settings of that quality
            // level.
            level = index;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class SystemInfo
    {
        private static string id;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id == null)
                {
                    string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed + Environment.UserName));
                    id = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return id;
            }
        }
    }

    /// <summary>Saved settings, kept in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static bool dirty;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        internal static void Reload()
        {
            values = null;
            dirty = false;
        }

        public static void Save()
        {
            if (dirty)
            {
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
                dirty = false;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            dirty = true;
        }

        private static string Get(string key, char type)
        {
            string value;
            return Values.TryGetValue(key, out value) && value[0] == type ? value.Substring(2) : null;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            dirty |= Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            dirty = true;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value = Get(key, 'i');
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string value = Get(key, 'f');
            return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s:" + value);
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, 's') ?? defaultValue;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name)
        {
            _name = name;
        }

        public string name
        {
            get { return _name; }
        }
    }

    public static class SceneManager
    {
        internal static Scene active = new Scene(string.Empty);

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>Takes effect at the end of the frame, as in the engine.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        /// <summary>
        /// Returns nothing, unlike Unity, which returns an AsyncOperation to track the load; the
        /// request goes the same way as LoadScene.
        /// </summary>
        public static void LoadSceneAsync(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }
    }
}
