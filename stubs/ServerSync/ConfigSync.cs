// Replacement for the ServerSync library (no registry serves it): own code, written from the
// plugin's calls. It records what it is given; no server, traffic or version check is rebuilt.
using System.Collections.Generic;
using BepInEx.Configuration;

namespace ServerSync
{
    public class SyncedConfigEntry<T>
    {
        internal SyncedConfigEntry(ConfigEntry<T> sourceConfig) => SourceConfig = sourceConfig;

        public ConfigEntry<T> SourceConfig { get; }
        public bool SynchronizedConfig { get; set; } = true;
    }

    public class ConfigSync
    {
        public ConfigSync(string name) => Name = name;

        public string Name { get; }
        public string? DisplayName;
        public string? CurrentVersion;
        public string? MinimumRequiredVersion;
        public bool ModRequired;

        /// <summary>The entry that, while on, locks the synced entries to the server's values.</summary>
        public ConfigEntryBase? LockingConfigEntry { get; private set; }
        public readonly List<object> SyncedEntries = new();

        public void AddLockingConfigEntry<T>(ConfigEntry<T> lockingConfig) => LockingConfigEntry = lockingConfig;

        public SyncedConfigEntry<T> AddConfigEntry<T>(ConfigEntry<T> configEntry)
        {
            SyncedConfigEntry<T> synced = new(configEntry);
            SyncedEntries.Add(synced);
            return synced;
        }
    }
}
