// Stand-in for the BepInEx plugin loader: plugins (BaseUnityPlugin, BepInPlugin), their config
// files (BepInEx.Configuration) and the chainloader that finds and starts them. Not BepInEx: a
// plain working replacement holding what the plugin and the executable call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
        /// <summary>
        /// Version is kept as the string given, while BepInEx parses it into a System.Version in
        /// this constructor.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; this.Name = Name; this.Version = Version; }
    }

    public static class Paths
    {
        public static string BepInExRootPath { get { return Path.Combine(Engine.GameFolder, "BepInEx"); } }
        public static string ConfigPath { get { return Path.Combine(BepInExRootPath, "config"); } }
        public static string PluginPath { get { return Path.Combine(BepInExRootPath, "plugins"); } }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        /// <summary>The plugin's settings, in config/GUID.cfg.</summary>
        public ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            var info = GetType().GetCustomAttribute<BepInPlugin>();
            // A plugin type without BepInPlugin fails here with a NullReferenceException, whereas
            // BepInEx throws an InvalidOperationException that names the missing attribute; this
            // stub also sets up no Logger or Info.
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, info.GUID + ".cfg"));
        }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        /// <summary>
        /// Starts every plugin type found in the DLLs of BepInEx/plugins, one per GUID, each on a
        /// new object kept across scene loads.
        /// </summary>
        public static void Start()
        {
            Directory.CreateDirectory(Paths.PluginPath);
            var loadedGuids = new HashSet<string>();
            foreach (string dll in Directory.GetFiles(Paths.PluginPath, "*.dll"))
            {
                foreach (Type type in Assembly.LoadFrom(dll).GetTypes().Where(t => typeof(BaseUnityPlugin).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    var info = type.GetCustomAttribute<BepInPlugin>();
                    if (info == null) continue;
                    // The first type found with a given GUID wins, in file and type order, whereas
                    // BepInEx keeps the highest version of each GUID and also orders plugins by
                    // their dependencies.
                    if (!loadedGuids.Add(info.GUID))
                    {
                        Debug.Log("Skipping [" + info.Name + " " + info.Version + "] (" + type.FullName + ") because a plugin with GUID " + info.GUID + " is already loaded");
                        continue;
                    }
                    Debug.Log("Loading [" + info.Name + " " + info.Version + "] (" + type.FullName + ")");
                    // Each plugin gets its own GameObject named after its type, whereas BepInEx
                    // adds every plugin to one shared manager object.
                    var go = new GameObject(type.FullName);
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    Engine.Run(() => go.AddComponent(type));
                }
            }
        }
    }
}

namespace BepInEx.Configuration
{
    public abstract class ConfigEntryBase
    {
        public string Section, Key, Description;
        internal abstract string Text { get; }
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        internal ConfigFile File;
        T value;
        /// <summary>Setting it saves the file.</summary>
        public T Value { get { return value; } set { this.value = value; File.Save(); } }
        internal ConfigEntry(T value) { this.value = value; }
        internal override string Text { get { return ConfigFile.Write(value); } }
    }

    /// <summary>A settings file of [Section] headers, "# description" lines and "Key = value" lines.</summary>
    public class ConfigFile
    {
        readonly string path;
        readonly List<ConfigEntryBase> entries = new List<ConfigEntryBase>();
        readonly Dictionary<(string, string), string> saved = new Dictionary<(string, string), string>();

        public ConfigFile(string path)
        {
            this.path = path;
            if (!System.IO.File.Exists(path)) return;
            string section = "";
            foreach (string line in System.IO.File.ReadAllLines(path).Select(l => l.Trim()))
            {
                if (line.StartsWith("[")) section = line.Trim('[', ']');
                else if (!line.StartsWith("#") && line.Contains("="))
                {
                    saved[(section, line.Substring(0, line.IndexOf('=')).Trim())] = line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
        }

        /// <summary>A setting with its default; a value already in the file is read back.</summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            T value = defaultValue;
            if (saved.TryGetValue((section, key), out string text))
            {
                try { value = (T)Read(text, typeof(T)); }
                catch (FormatException) { Debug.Log("Config " + key + ": bad value " + text + ", default kept"); }
            }
            // A second Bind of the same section and key replaces the entry with a new one, whereas
            // BepInEx returns the entry already bound.
            entries.RemoveAll(e => e.Section == section && e.Key == key);
            var entry = new ConfigEntry<T>(value) { File = this, Section = section, Key = key, Description = description };
            entries.Add(entry);
            Save();
            return entry;
        }

        internal void Save()
        {
            foreach (ConfigEntryBase e in entries) saved[(e.Section, e.Key)] = e.Text;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var lines = new List<string>();
            foreach (var group in saved.Keys.GroupBy(k => k.Item1))
            {
                lines.Add("[" + group.Key + "]");
                foreach (var key in group)
                {
                    ConfigEntryBase e = entries.FirstOrDefault(x => x.Section == key.Item1 && x.Key == key.Item2);
                    if (e != null) lines.Add("# " + e.Description);
                    lines.Add(key.Item2 + " = " + saved[key]);
                }
                lines.Add("");
            }
            System.IO.File.WriteAllLines(path, lines);
        }

        internal static string Write(object value)
        {
            if (value is Color c)
            {
                return string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(f => ((int)Math.Round(Mathf01(f) * 255)).ToString("X2")));
            }
            // Every value, strings included, is lowercased, whereas BepInEx writes strings with
            // their case kept.
            return Convert.ToString(value, CultureInfo.InvariantCulture).ToLowerInvariant();
        }

        static float Mathf01(float f) { return Math.Min(1, Math.Max(0, f)); }

        static object Read(string text, Type type)
        {
            if (type == typeof(Color))
            {
                if (text.Length != 8) throw new FormatException();
                float[] f = Enumerable.Range(0, 4).Select(i => int.Parse(text.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f).ToArray();
                return new Color(f[0], f[1], f[2], f[3]);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
