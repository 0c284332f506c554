// Stand-in for BepInEx, the loader that creates the plugin: its attribute, paths, loaded plugins and a working config
// file (Bind takes the file's value or the default and saves, Save writes it, Reload reads it into the bound entries).
using System.ComponentModel;
using System.Reflection;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// Name and Version are dropped here, while BepInEx's attribute keeps them as properties
        /// beside GUID.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
        }

        public string GUID { get; }
    }

    public static class Paths
    {
        /// <summary>
        /// In this stub the path is resolved from the process's working directory and can be set
        /// publicly, unlike BepInEx, which derives it from its own install folder.
        /// </summary>
        public static string ConfigPath { get; set; } = Path.GetFullPath(Path.Combine("BepInEx", "config"));
    }

    public static class ThreadingHelper
    {
        // BepInEx hands events to Unity's main thread; with no game loop here they run where they are raised.
        public static ISynchronizeInvoke? SynchronizingObject => null;
    }

    public class PluginInfo
    {
        public BaseUnityPlugin Instance = null!;
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            string guid = GetType().GetCustomAttribute<BepInPlugin>()!.GUID;
            Config = new(Path.Combine(Paths.ConfigPath, guid + ".cfg"), true);
            Chainloader.PluginInfos[guid] = new() { Instance = this };
        }

        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new();
    }
}

namespace BepInEx.Configuration
{
    public record ConfigDefinition(string Section, string Key);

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
    }

    public abstract class ConfigEntryBase
    {
        protected ConfigEntryBase(ConfigDefinition definition, ConfigDescription? description)
        {
            Definition = definition;
            Description = description;
        }

        public ConfigDefinition Definition { get; }
        public ConfigDescription? Description { get; }
        public abstract object BoxedValue { get; set; }

        public string GetSerializedValue()
        {
            string value = TypeDescriptor.GetConverter(BoxedValue).ConvertToInvariantString(BoxedValue)!;
            return BoxedValue is bool ? value.ToLowerInvariant() : value;
        }

        public void SetSerializedValue(string value) =>
            BoxedValue = TypeDescriptor.GetConverter(BoxedValue).ConvertFromInvariantString(value)!;
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        internal ConfigEntry(ConfigDefinition definition, T value, ConfigDescription? description) : base(definition, description)
        {
            Value = value;
        }

        /// <summary>
        /// Setting Value here neither raises SettingChanged nor saves the file, unlike BepInEx,
        /// whose entries save on set by default.
        /// </summary>
        public T Value { get; set; }

        public override object BoxedValue
        {
            get => Value!;
            set => Value = (T)value;
        }
    }

    public class ConfigFile
    {
        private readonly List<ConfigEntryBase> entries = new();
        private readonly Dictionary<ConfigDefinition, string> orphans = new();
        private readonly string path;

        public ConfigFile(string configPath, bool saveOnInit)
        {
            path = configPath;
            if (File.Exists(configPath))
            {
                Reload();
            }
            else if (saveOnInit)
            {
                Save();
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription? configDescription = null)
        {
            lock (entries)
            {
                // Binding the same section and key twice adds a second entry here, while BepInEx
                // returns the entry already bound.
                ConfigEntry<T> entry = new(new(section, key), defaultValue, configDescription);
                if (orphans.Remove(entry.Definition, out string? value))
                {
                    entry.SetSerializedValue(value);
                }
                entries.Add(entry);
                Save();
                return entry;
            }
        }

        public void Reload()
        {
            lock (entries)
            {
                string section = "";
                foreach (string line in File.ReadAllLines(path).Select(line => line.Trim()))
                {
                    if (line.StartsWith('[') && line.EndsWith(']'))
                    {
                        section = line[1..^1];
                    }
                    else if (!line.StartsWith('#') && line.Split('=', 2) is [var key, var value])
                    {
                        ConfigDefinition definition = new(section, key.Trim());
                        if (entries.Find(entry => entry.Definition == definition) is { } entry)
                        {
                            entry.SetSerializedValue(value.Trim());
                        }
                        else
                        {
                            orphans[definition] = value.Trim();
                        }
                    }
                }
            }
        }

        public void Save()
        {
            lock (entries)
            {
                using StreamWriter writer = new(path);
                foreach (var section in entries
                             .Select(entry => (entry.Definition, entry.Description?.Description, entry.GetSerializedValue()))
                             .Concat(orphans.Select(orphan => (orphan.Key, (string?)null, orphan.Value)))
                             .GroupBy(line => line.Item1.Section))
                {
                    writer.WriteLine($"[{section.Key}]");
                    foreach ((ConfigDefinition definition, string? description, string value) in section)
                    {
                        writer.WriteLine(description == null ? "" : $"\n## {description}");
                        writer.WriteLine($"{definition.Key} = {value}");
                    }
                    writer.WriteLine();
                }
            }
        }
    }
}
