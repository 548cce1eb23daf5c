// Stand-in for the Unity engine: Time, Debug, PlayerPrefs, JsonUtility, Resources, Application, Input and Handheld.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float delta)
        {
            unscaledTime += delta;
            unscaledDeltaTime = delta;
            deltaTime = delta * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = unscaledTime = deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log.WriteLine(message); }
        public static void LogWarning(object message) { Engine.Log.WriteLine("Warning: " + message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Engine.Log.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Engine.Log.WriteLine("Exception: " + exception); }
    }

    /// <summary>Kept in the JSON file Engine.PlayerPrefsPath names, written on every change; in memory when none.</summary>
    public static class PlayerPrefs
    {
        internal static string path;
        private static Dictionary<string, object> values = new Dictionary<string, object>();

        internal static void Open(string file)
        {
            path = file;
            values = file != null && File.Exists(file)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file))
                : new Dictionary<string, object>();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            if (path != null) File.WriteAllText(path, JsonConvert.SerializeObject(values));
        }
    }

    /// <summary>Hands on to Newtonsoft.Json with Unity's rules: the public and [SerializeField] fields, no properties.</summary>
    public static class JsonUtility
    {
        private sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var fields = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Cloner.Serialized));
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        /// <summary>A Sprite is written as its name and read back as a blank placeholder of that name.</summary>
        private sealed class SpriteByName : JsonConverter<Sprite>
        {
            public override Sprite ReadJson(JsonReader reader, Type objectType, Sprite existing, bool hasExisting, JsonSerializer serializer)
            {
                return reader.Value == null ? null : new Sprite { name = (string)reader.Value };
            }

            public override void WriteJson(JsonWriter writer, Sprite value, JsonSerializer serializer) { writer.WriteValue(value?.name); }
        }

        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            Converters = { new SpriteByName() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, Settings); }

        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, Settings); }
    }

    public static class Resources
    {
        /// <summary>A TextAsset from a .txt, .json or .bytes file, or a ScriptableObject from a .json file; null when missing.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string basePath = Path.Combine(Engine.ResourcesPath, path);
            string[] extensions = typeof(T) == typeof(TextAsset) ? new[] { ".txt", ".json", ".bytes" } : new[] { ".json" };
            string file = extensions.Select(e => basePath + e).FirstOrDefault(File.Exists);
            if (file == null) return null;
            string text = File.ReadAllText(file);
            Object loaded = typeof(T) == typeof(TextAsset) ? new TextAsset(text) : (Object)JsonConvert.DeserializeObject(text, typeof(T), JsonUtility.Settings);
            loaded.name = Path.GetFileName(path);
            return (T)loaded;
        }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>
        /// A fixed value in this stub, whatever the machine; Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static string dataPath { get { return AppContext.BaseDirectory; } }

        public static string bundleIdentifier { get { return "com.EVRIVO.Quiz"; } }

        /// <summary>Calls OnApplicationQuit on every live behaviour once; the start ends its loop on Engine.QuitRequested.</summary>
        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            Engine.Quit();
        }

        /// <summary>
        /// Only logs the address here; Unity hands it to the system to open, in a browser for a web
        /// address.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log.WriteLine("[open url] " + url); }
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs here; on a handheld device Unity makes it vibrate.
        /// </summary>
        public static void Vibrate() { Engine.Log.WriteLine("[vibrate]"); }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch { }

    /// <summary>Keys are fed by the start through Engine.PressKey; there is no pointer or touch here.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }

        /// <summary>
        /// Always false in this stub, since no input axes are defined; Unity reports whether the
        /// named virtual button is held and throws when no button has that name.
        /// </summary>
        public static bool GetButton(string buttonName) { return false; }

        public static Touch[] touches { get { return new Touch[0]; } }
    }
}
