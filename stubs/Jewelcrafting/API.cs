// Replacement for the Jewelcrafting plugin's API (a soft dependency; no registry serves it): it
// tells whether that plugin is loaded and records the items blacklisted from it.
using System.Collections.Generic;
using BepInEx.Bootstrap;
using UnityEngine;

namespace Jewelcrafting
{
    public static class API
    {
        public static readonly List<GameObject> BlacklistedItems = new();

        public static bool IsLoaded() => Chainloader.PluginInfos.ContainsKey("org.bepinex.plugins.jewelcrafting");

        public static void BlacklistItem(GameObject item) => BlacklistedItems.Add(item);
    }
}
