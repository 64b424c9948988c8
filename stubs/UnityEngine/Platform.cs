// Stand-in for Unity's platform services: Debug, Application, PlayerPrefs, Resources, Input, GUI and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message?.ToString());
        public static void LogError(object message) => Write(LogType.Error, message?.ToString());
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.ToString());

        private static void Write(LogType type, string message)
        {
            Console.WriteLine(type == LogType.Log ? message : $"{type}: {message}");
            Application.RaiseLog(message, type);
        }
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
        French,
        German,
        Indonesian,
        Italian,
        Japanese,
        Korean,
        Portuguese,
        Russian,
        Spanish,
        ChineseSimplified,
        ChineseTraditional,
        Unknown
    }

    public static class Application
    {
        private static string dataPath = Path.Combine(Environment.CurrentDirectory, "PersistentData");

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Set by the host; PlayerPrefs are kept in a file under it.</summary>
        public static string persistentDataPath
        {
            get => dataPath;
            set
            {
                dataPath = value;
                PlayerPrefs.Reload();
            }
        }

        /// <summary>The device language, set by the host.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static int targetFrameRate { get; set; } = -1;

        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);

        /// <summary>Sends OnApplicationQuit to the scripts and writes PlayerPrefs.</summary>
        public static void Quit()
        {
            EngineLoop.BroadcastAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The stack trace is always empty in this stub. Unity passes the trace of the logged
        /// message.
        /// </summary>
        internal static void RaiseLog(string message, LogType type) => logMessageReceived?.Invoke(message, "", type);
    }

    /// <summary>Values kept in a file under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values = new Dictionary<string, string>();

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Reload()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        private static void Set(string key, string value)
        {
            // This stub writes each change to disk at once. Unity keeps changes in memory until
            // Save or a normal quit.
            values[key] = value;
            Save();
        }

        private static string Get(string key, char type) =>
            values.TryGetValue(key, out var value) && value[0] == type ? value.Substring(1) : null;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i" + value);

        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static void SetString(string key, string value) => Set(key, "s" + value);
        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (values.Remove(key))
            {
                Save();
            }
        }
    }

    /// <summary>Loads from the Resources folder beside the program: text files as TextAsset, images as Sprite.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(folder)
                ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            if (file == null)
            {
                return null;
            }

            // Any type but Sprite or TextAsset gives null here, and the Sprite holds none of the
            // image. Unity loads other asset types too and builds the sprite from the image.
            Object asset = typeof(T) == typeof(Sprite) ? new Sprite() : typeof(T) == typeof(TextAsset) ? new TextAsset(File.ReadAllText(file)) : null;
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
            }

            return asset as T;
        }
    }

    /// <summary>The pointer (mouse or one touch) as the host moves it.</summary>
    public static class Input
    {
        private static bool pressed;
        private static bool pressedThisFrame;

        public static Vector3 mousePosition { get; private set; } = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        /// <summary>True while the pointer went down on the UI.</summary>
        public static bool overGui { get; private set; }

        /// <summary>
        /// This stub tracks only button 0. Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && pressed;
        public static bool GetMouseButtonDown(int button) => button == 0 && pressedThisFrame;

        /// <summary>For the host: moves the pointer and presses or releases it.</summary>
        public static void SetPointer(Vector2 position, bool down, bool onGui = false)
        {
            mousePosition = position;
            if (down && !pressed)
            {
                pressedThisFrame = true;
                overGui = onGui;
            }

            pressed = down;
        }

        internal static void Clear()
        {
            pressed = pressedThisFrame = overGui = false;
            mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }

        /// <summary>OnMouseDown goes to the collider under the pointer when it goes down off the UI.</summary>
        internal static void SendMouseDown()
        {
            if (!pressedThisFrame || overGui || !(Camera.main is Camera camera) ||
                !Physics.Raycast(camera.ScreenPointToRay(mousePosition), out var hit, float.PositiveInfinity, ~(1 << 2)))
            {
                return;
            }

            foreach (var behaviour in hit.collider.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled))
            {
                EngineLoop.Send(behaviour, "OnMouseDown");
            }
        }

        internal static void EndFrame() => pressedThisFrame = false;
    }

    /// <summary>
    /// Button draws nothing and is true on the press. Unity's GUI.Button is true when the pointer
    /// is released inside the rect.
    /// </summary>
    public static class GUI
    {
        /// <summary>True in the frame the pointer goes down inside the rect (GUI space: origin at the top left).</summary>
        public static bool Button(Rect position, string text) =>
            Input.GetMouseButtonDown(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    /// <summary>
    /// This stub ignores the type. Unity's AddComponent also adds the required component.
    /// </summary>
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>
    /// This stub takes no former name. Unity's constructor takes the old field name.
    /// </summary>
    public class FormerlySerializedAsAttribute : System.Attribute
    {
    }
}

namespace UnityEngine.UIElements
{
    public class VisualElement
    {
    }
}
