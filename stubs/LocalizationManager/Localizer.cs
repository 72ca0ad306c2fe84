// Replacement for the LocalizationManager library (no registry serves it): own code, written from
// the plugin's calls. Reads the calling plugin's embedded translations into the game's Localization.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using YamlDotNet.Serialization;

namespace LocalizationManager
{
    public static class Localizer
    {
        /// <summary>Loads the calling plugin's English.yml, a map of key to text, for the game's language.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Load()
        {
            Assembly assembly = Assembly.GetCallingAssembly();
            string? resource = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("English.yml"));
            if (resource == null) return;
            using StreamReader reader = new(assembly.GetManifestResourceStream(resource)!);
            Dictionary<string, string> words = new DeserializerBuilder().Build().Deserialize<Dictionary<string, string>>(reader) ?? new();
            foreach ((string key, string text) in words) Localization.instance.AddWord(key, text);
        }
    }
}
