// Small working replacement for the BepInEx loader's plug-in base, logging and config file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }

        /// <summary>
        /// Version is ignored in this stub; BepInEx's attribute parses it into a Version property.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected ManualLogSource Logger { get; }

        /// <summary>
        /// Kept at BepInEx/config/GUID.cfg under the current folder, as the loader keeps it under the game's.
        /// </summary>
        public ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string sourceName;

        public ManualLogSource(string sourceName)
        {
            this.sourceName = sourceName;
        }

        public void LogInfo(object data) => Console.WriteLine($"[Info   :{sourceName}] {data}");

        public void LogError(object data) => Console.WriteLine($"[Error  :{sourceName}] {data}");
    }
}

namespace BepInEx.Configuration
{
    public record ConfigDefinition(string Section, string Key);

    public abstract class ConfigEntryBase
    {
        public ConfigDefinition Definition { get; init; }
        public string Description { get; init; }
        public abstract object BoxedValue { get; }
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        private readonly ConfigFile file;
        private T value;

        internal ConfigEntry(ConfigFile file, T value)
        {
            this.file = file;
            this.value = value;
        }

        public override object BoxedValue => value;

        /// <summary>
        /// Setting it saves the file when SaveOnConfigSet is on.
        /// </summary>
        public T Value
        {
            get => value;
            set
            {
                this.value = value;
                if (file.SaveOnConfigSet)
                    file.Save();
            }
        }
    }

    public class ConfigFile
    {
        private readonly string path;
        private readonly Dictionary<ConfigDefinition, ConfigEntryBase> entries = new Dictionary<ConfigDefinition, ConfigEntryBase>();

        /// <summary>
        /// Keys read from the file that nothing has bound.
        /// </summary>
        private Dictionary<ConfigDefinition, string> OrphanedEntries { get; } = new Dictionary<ConfigDefinition, string>();

        public bool SaveOnConfigSet { get; set; } = true;

        public ConfigFile(string path)
        {
            this.path = path;
            if (!File.Exists(path))
                return;
            string section = "";
            foreach (string line in File.ReadAllLines(path).Select(l => l.Trim()))
            {
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line[1..^1].Trim();
                else if (equals > 0 && !line.StartsWith("#"))
                    OrphanedEntries[new ConfigDefinition(section, line[..equals].Trim())] = line[(equals + 1)..].Trim();
            }
        }

        /// <summary>
        /// Gives the file's value where the file has the key, else the default.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            ConfigDefinition definition = new ConfigDefinition(section, key);
            // Binding the same key again creates a new entry here and replaces the first one,
            // whereas BepInEx gives back the entry that is already bound.
            T value = OrphanedEntries.Remove(definition, out string text) ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
            ConfigEntry<T> entry = new ConfigEntry<T>(this, value) { Definition = definition, Description = description };
            entries[definition] = entry;
            return entry;
        }

        /// <summary>
        /// Writes the bound entries, each under its description, and the orphaned ones.
        /// </summary>
        public void Save()
        {
            // Values are written with Convert.ToString, so a bool is saved as "True". BepInEx
            // writes it in lowercase and adds setting-type and default-value comment lines above
            // each entry.
            var lines = entries.Values.Select(e => (e.Definition, Text: $"## {e.Description}\n{e.Definition.Key} = {Convert.ToString(e.BoxedValue, CultureInfo.InvariantCulture)}"))
                .Concat(OrphanedEntries.Select(o => (Definition: o.Key, Text: $"{o.Key.Key} = {o.Value}")));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, lines.GroupBy(l => l.Definition.Section).Select(g => $"[{g.Key}]\n\n" + string.Join("\n\n", g.Select(l => l.Text)) + "\n"));
        }
    }
}
