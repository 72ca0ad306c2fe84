// Replacement for the AzuExtendedPlayerInventory plugin's API (a soft dependency; no registry
// serves it): it tells whether that plugin is loaded.
using BepInEx.Bootstrap;

namespace AzuExtendedPlayerInventory
{
    public static class API
    {
        public static bool IsLoaded() => Chainloader.PluginInfos.ContainsKey("Azumatt.AzuExtendedPlayerInventory");
    }
}
