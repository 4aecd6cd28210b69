// Stand-in for the Unity engine core's static services: time, input, screen, application, saved
// prefs, the log, the camera's projection, physics layers.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static double scaledTime;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time => (float)scaledTime;
        internal static double timeAsDouble => scaledTime;

        /// <summary>
        /// Advances by the host's unscaled step, not the wall clock, so runs repeat exactly.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step * timeScale;
            scaledTime += deltaTime;
            realtimeSinceStartup += step;
        }

        internal static void Reset()
        {
            scaledTime = 0;
            timeScale = 1f;
            deltaTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static bool fingerDown;
        internal static Vector2 fingerPoint;
        static bool wasDown;
        static Vector2 lastPoint;
        static Touch touch;

        /// <summary>
        /// At most one touch ever exists here. When the finger lifts, the count drops straight to
        /// zero, so no frame reports TouchPhase.Ended or Canceled, unlike Unity, which reports one
        /// Ended touch on the release frame.
        /// </summary>
        public static int touchCount => wasDown ? 1 : 0;
        public static Vector3 mousePosition => lastPoint;

        public static Touch GetTouch(int index)
        {
            if (index != 0 || !wasDown)
                throw new ArgumentException("Index out of bounds.");
            return touch;
        }

        public static bool GetMouseButton(int button) => button == 0 && wasDown;

        /// <summary>
        /// Reads the host's finger once a frame: the delta is the move since the last frame.
        /// </summary>
        internal static void Advance()
        {
            if (fingerDown)
            {
                touch.deltaPosition = wasDown ? fingerPoint - lastPoint : Vector2.zero;
                touch.phase = !wasDown ? TouchPhase.Began : touch.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                touch.position = fingerPoint;
            }
            wasDown = fingerDown;
            lastPoint = fingerPoint;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain fields with a fixed portrait size that anything may overwrite, whereas
        /// Unity's width and height are read-only values taken from the real display.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public static class Application
    {
        /// <summary>
        /// A device build, so the touch path and the ad listeners run.
        /// </summary>
        public static bool isEditor => false;
        /// <summary>
        /// This always reports LinuxPlayer, whatever machine runs the code, while Unity reports the
        /// platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath { get; internal set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BowlingRunner");

        /// <summary>
        /// This only writes the address to the log, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[OpenURL] " + url);
    }

    /// <summary>
    /// Kept in one file in persistentDataPath: read at first use, written on Save.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return values;
            }
        }

        internal static void Reload() => values = null;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        /// <summary>
        /// Newlines in the value become spaces so each pair stays on one line of the file, so a
        /// string read back can differ from the one stored. Unity keeps the string as given.
        /// </summary>
        public static void SetString(string key, string value) => Values[key] = value.Replace('\n', ' ');

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
                lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log.WriteLine(message);
    }

    /// <summary>
    /// A perspective view along +z from the camera's position; nothing rotates the view here.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        float HalfHeightAt(float depth) => depth * (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float half = HalfHeightAt(screen.z);
            float aspect = (float)Screen.width / Screen.height;
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (screen.x / Screen.width * 2f - 1f) * half * aspect,
                eye.y + (screen.y / Screen.height * 2f - 1f) * half, eye.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 eye = transform.position;
            float depth = world.z - eye.z;
            float half = HalfHeightAt(depth);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(((world.x - eye.x) / (half * aspect) + 1f) * 0.5f * Screen.width,
                ((world.y - eye.y) / half + 1f) * 0.5f * Screen.height, depth);
        }
    }

    public static class Physics
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore)
                ignored.Add(key);
            else
                ignored.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
    }

    public struct LayerMask
    {
        /// <summary>
        /// The layer names the scene declares (Host.DefineLayer).
        /// </summary>
        internal static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static string LayerToName(int layer) => names[layer];
    }
}
