// Stand-in for ServerSync: there is no game server here to sync with, so a ConfigSync only keeps its name, versions and
// the entries it is given, the locking one apart.
using BepInEx.Configuration;

namespace ServerSync
{
    public class ConfigSync
    {
        public readonly string Name;
        public string? DisplayName;
        public string? CurrentVersion;
        public string? MinimumRequiredVersion;
        public readonly List<OwnConfigEntryBase> allConfigs = new();
        public OwnConfigEntryBase? lockedConfig;

        public ConfigSync(string name)
        {
            Name = name;
        }

        public SyncedConfigEntry<T> AddConfigEntry<T>(ConfigEntry<T> configEntry)
        {
            SyncedConfigEntry<T> syncedEntry = new(configEntry);
            allConfigs.Add(syncedEntry);
            return syncedEntry;
        }

        public OwnConfigEntryBase AddLockingConfigEntry<T>(ConfigEntry<T> lockingConfig) where T : IConvertible =>
            lockedConfig = new SyncedConfigEntry<T>(lockingConfig);
    }

    public abstract class OwnConfigEntryBase
    {
        public abstract ConfigEntryBase BaseConfig { get; }
        public bool SynchronizedConfig = true;
    }

    public class SyncedConfigEntry<T> : OwnConfigEntryBase
    {
        public readonly ConfigEntry<T> SourceConfig;

        public SyncedConfigEntry(ConfigEntry<T> sourceConfig)
        {
            SourceConfig = sourceConfig;
        }

        public override ConfigEntryBase BaseConfig => SourceConfig;
    }
}
