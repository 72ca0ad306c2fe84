// Stand-in for BepInEx's configuration: a plain .cfg text file of [sections], "## description"
// and "# ..." comment lines and "key = value" lines, bound to typed entries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace BepInEx.Configuration
{
    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase? acceptableValues = null, params object[] tags)
        {
            Description = description;
            AcceptableValues = acceptableValues;
            Tags = tags;
        }

        public string Description { get; }
        public AcceptableValueBase? AcceptableValues { get; }
        public object[] Tags { get; }
    }

    public abstract class AcceptableValueBase
    {
        protected AcceptableValueBase(Type valueType) => ValueType = valueType;
        public Type ValueType { get; }
        public abstract object Clamp(object value);
        public abstract bool IsValid(object value);
        public abstract string ToDescriptionString();
    }

    /// <summary>
    /// Holds no main key or modifiers, unlike BepInEx's KeyboardShortcut; only the list of all key
    /// codes is kept.
    /// </summary>
    public struct KeyboardShortcut
    {
        public static IEnumerable<KeyCode> AllKeyCodes => Enum.GetValues<KeyCode>();
    }

    public abstract class ConfigEntryBase
    {
        protected ConfigEntryBase(ConfigFile file, string section, string key, Type settingType, object defaultValue, ConfigDescription description)
        {
            ConfigFile = file;
            Section = section;
            Key = key;
            SettingType = settingType;
            DefaultValue = defaultValue;
            Description = description;
        }

        public ConfigFile ConfigFile { get; }
        public string Section { get; }
        public string Key { get; }
        public Type SettingType { get; }
        public object DefaultValue { get; }
        public ConfigDescription Description { get; }
        public abstract object BoxedValue { get; set; }

        public string GetSerializedValue() => Convert(BoxedValue);

        /// <summary>Throws when the text does not parse as the entry's type.</summary>
        public void SetSerializedValue(string value) => BoxedValue = Parse(value.Trim(), SettingType);

        internal static string Convert(object value) => value switch
        {
            bool b => b ? "true" : "false",
            IFormattable f and not Enum => f.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString() ?? "",
        };

        internal static object Parse(string value, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, value, true);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private T value;

        internal ConfigEntry(ConfigFile file, string section, string key, T defaultValue, ConfigDescription description)
            : base(file, section, key, typeof(T), defaultValue!, description) => value = defaultValue;

        public T Value
        {
            get => value;
            // No clamping to the acceptable values and no SettingChanged event in this stub;
            // BepInEx clamps the value first and raises SettingChanged when it changes.
            set
            {
                if (Equals(this.value, value)) return;
                this.value = value;
                ConfigFile.OnEntryChanged();
            }
        }

        public override object BoxedValue
        {
            get => Value!;
            set => Value = (T)value;
        }
    }

    public class ConfigFile
    {
        private readonly object ioLock = new();
        private readonly List<ConfigEntryBase> entries = new();
        private readonly Dictionary<(string, string), string> orphans = new();
        private bool reloading;

        public ConfigFile(string configPath, bool saveOnInit)
        {
            ConfigFilePath = configPath;
            if (File.Exists(configPath)) Read(configPath, orphans);
            else if (saveOnInit) Save();
        }

        public string ConfigFilePath { get; }
        public bool SaveOnConfigSet { get; set; } = true;

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription? configDescription = null)
        {
            lock (ioLock)
            {
                if (entries.FirstOrDefault(e => e.Section == section && e.Key == key) is ConfigEntry<T> existing) return existing;
                ConfigEntry<T> entry = new(this, section, key, defaultValue, configDescription ?? new ConfigDescription(""));
                if (orphans.Remove((section, key), out string? text))
                {
                    try { entry.SetSerializedValue(text); }
                    catch (Exception) { Debug.LogWarning($"Config value of {section}.{key} does not parse: {text}"); }
                }
                entries.Add(entry);
                if (SaveOnConfigSet) Save();
                return entry;
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            Bind(section, key, defaultValue, new ConfigDescription(description));

        /// <summary>Reads the file again into the bound entries; throws on a value that does not parse.</summary>
        public void Reload()
        {
            // Raises no ConfigReloaded event, which BepInEx's Reload does after reading the file.
            lock (ioLock)
            {
                Dictionary<(string, string), string> values = new();
                Read(ConfigFilePath, values);
                reloading = true;
                try
                {
                    foreach (((string section, string key), string text) in values)
                    {
                        ConfigEntryBase? entry = entries.FirstOrDefault(e => e.Section == section && e.Key == key);
                        if (entry != null) entry.SetSerializedValue(text);
                        else orphans[(section, key)] = text;
                    }
                }
                finally
                {
                    reloading = false;
                }
            }
        }

        public void Save()
        {
            lock (ioLock)
            {
                StringBuilder text = new();
                var sections = entries.Select(e => e.Section).Concat(orphans.Keys.Select(k => k.Item1)).Distinct().OrderBy(s => s, StringComparer.Ordinal);
                foreach (string section in sections)
                {
                    text.Append('[').Append(section).AppendLine("]").AppendLine();
                    foreach (ConfigEntryBase entry in entries.Where(e => e.Section == section))
                    {
                        if (entry.Description.Description.Length > 0) text.Append("## ").AppendLine(entry.Description.Description);
                        text.Append("# Setting type: ").AppendLine(entry.SettingType.Name);
                        text.Append("# Default value: ").AppendLine(ConfigEntryBase.Convert(entry.DefaultValue));
                        if (entry.Description.AcceptableValues != null) text.AppendLine(entry.Description.AcceptableValues.ToDescriptionString());
                        else if (entry.SettingType.IsEnum) text.Append("# Acceptable values: ").AppendLine(string.Join(", ", Enum.GetNames(entry.SettingType)));
                        text.Append(entry.Key).Append(" = ").AppendLine(entry.GetSerializedValue()).AppendLine();
                    }
                    foreach (((string _, string key), string value) in orphans.Where(o => o.Key.Item1 == section))
                        text.Append(key).Append(" = ").AppendLine(value).AppendLine();
                }
                Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath)!);
                File.WriteAllText(ConfigFilePath, text.ToString());
            }
        }

        internal void OnEntryChanged()
        {
            if (SaveOnConfigSet && !reloading) Save();
        }

        private static void Read(string path, Dictionary<(string, string), string> values)
        {
            string section = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith('#')) continue;
                if (line.StartsWith('[') && line.EndsWith(']'))
                {
                    section = line[1..^1].Trim();
                    continue;
                }
                int equals = line.IndexOf('=');
                if (equals > 0) values[(section, line[..equals].Trim())] = line[(equals + 1)..].Trim();
            }
        }
    }
}
