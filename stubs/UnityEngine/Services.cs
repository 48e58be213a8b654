// Stand-in for the game engine's services (Time, Input, Debug, Application, Cursor, PlayerPrefs, JsonUtility).
// Not the engine itself.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Seconds since the start, advanced by Engine.FrameStep each frame.</summary>
        public static float time => (float)World.time;

        public static float deltaTime => Engine.FrameStep;
    }

    /// <summary>The legacy input manager: buttons and axes as the host set them for this frame.</summary>
    public static class Input
    {
        /// <summary>
        /// An unknown button name gives false in this stub, unlike Unity, which throws an
        /// ArgumentException for a button that is not set up.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => World.down.Contains(buttonName);

        public static bool GetButton(string buttonName) => World.down.Contains(buttonName) || World.held.Contains(buttonName);

        /// <summary>
        /// An unknown axis gives 0 in this stub, unlike Unity, which throws an ArgumentException.
        /// </summary>
        public static float GetAxis(string axisName) => World.axes.TryGetValue(axisName, out var v) ? v : 0f;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Output("Debug.Log: " + message);

        public static void LogWarning(object message) => Engine.Output("Debug.LogWarning: " + message);

        public static void LogError(object message) => Engine.Output("Debug.LogError: " + message);
    }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only writes a log line and opens nothing, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => Engine.Output("Application.OpenURL: " + url);

        public static void Quit()
        {
            Engine.Output("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
            => Engine.Output("Cursor.SetCursor: " + (texture ? texture.name : "default"));
    }

    /// <summary>Player settings kept in memory and written to Engine.PrefsPath on Save.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;

        public static void SetInt(string key, int value) => values[key] = value;

        public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0f;

        public static void SetFloat(string key, float value) => values[key] = value;

        public static bool HasKey(string key) => values.ContainsKey(key);

        /// <summary>Writes "key TAB int|float|string TAB value" lines to Engine.PrefsPath (if set).</summary>
        public static void Save()
        {
            var path = Engine.PrefsPath;
            if (string.IsNullOrEmpty(path)) return;
            var sb = new StringBuilder();
            foreach (var kv in values)
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string text = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(kv.Key).Append('\t').Append(type).Append('\t').Append(text).Append('\n');
            }
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(path, sb.ToString());
        }

        internal static void LoadFile(string path)
        {
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                switch (parts[1])
                {
                    case "int":
                        if (int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) values[parts[0]] = i;
                        break;
                    case "float":
                        if (float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var f)) values[parts[0]] = f;
                        break;
                    default:
                        values[parts[0]] = parts[2];
                        break;
                }
            }
        }

        internal static void Clear() => values.Clear();
    }

    /// <summary>Fills the public fields of a [Serializable] class (arrays too) from JSON.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            // Only public members are filled in this stub, unlike Unity, which also fills private
            // [SerializeField] fields.
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}
