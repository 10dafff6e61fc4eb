// Stand-in for Unity's Application, Debug, PlayerPrefs, WWW, JsonUtility, WaitForSeconds and inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        LinuxPlayer
    }

    public enum SystemLanguage
    {
        Danish,
        English,
        Unknown
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>
        /// The language of the current UI culture, or Unknown.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && culture.Parent != culture && !string.IsNullOrEmpty(culture.Parent.Name))
                    culture = culture.Parent;
                SystemLanguage language;
                return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.Unknown;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    /// <summary>
    /// Kept in a file beside the program's output, so a later launch sees earlier values.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int tab = line.IndexOf('\t');
                            values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                        }
                    }
                }
                return values;
            }
        }

        private static void Save(string key, string value)
        {
            Values[key] = value;
            var lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
                lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
            File.WriteAllLines(path, lines);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            return Values.TryGetValue(key, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Save(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Save(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Save(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(path);
        }
    }

    /// <summary>
    /// Reads a local file; a coroutine that yields it resumes on the next frame.
    /// </summary>
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            text = File.Exists(url) ? File.ReadAllText(url) : string.Empty;
        }

        public string text { get; private set; }

        /// <summary>
        /// The file is read whole when the request is made, so nothing is held to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Fills public and [SerializeField] fields from the JSON properties of the same name.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
                return (T)Read(typeof(T), document.RootElement);
        }

        private static object Read(Type type, JsonElement element)
        {
            if (type == typeof(string))
                return element.GetString();
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), element.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in element.EnumerateArray())
                    array.SetValue(Read(type.GetElementType(), item), i++);
                return array;
            }
            object target = Activator.CreateInstance(type);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                JsonElement value;
                bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                if (serialized && element.TryGetProperty(field.Name, out value))
                    field.SetValue(target, Read(field.FieldType, value));
            }
            return target;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class TextAreaAttribute : PropertyAttribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }
}
