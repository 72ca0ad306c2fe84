// Replacement for the ItemManager library (no registry serves it): own code, written from the
// plugin's calls. Prefabs and items declared by a plugin reach the game's ZNetScene and ObjectDB
// when those wake; recipes are built then, resolving every name at that time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace ItemManager
{
    [Flags]
    public enum Configurability
    {
        Recipe = 1,
        Drop = 2,
    }

    public class CraftingStationList
    {
        internal readonly List<(string station, int level)> Stations = new();
        public void Add(string station, int level) => Stations.Add((station, level));
    }

    public class RequiredResourceList
    {
        internal readonly List<(string item, int amount)> Requirements = new();
        public void Add(string item, int amount) => Requirements.Add((item, amount));
    }

    public class Item
    {
        internal static readonly List<Item> registeredItems = new();
        private readonly Assembly owner;
        private readonly List<Recipe> recipes = new();
        private ConfigEntry<string>? stationEntry, costsEntry, upgradeCostsEntry;
        private ConfigEntry<int>? levelEntry;

        public GameObject Prefab { get; }
        public readonly CraftingStationList Crafting = new();
        public readonly RequiredResourceList RequiredItems = new();
        public readonly RequiredResourceList RequiredUpgradeItems = new();
        public int CraftAmount = 1;
        /// <summary>
        /// Only the Recipe flag is read here, so Drop binds no drop settings, unlike ItemManager.
        /// </summary>
        public Configurability Configurable;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Item(string assetBundleFileName, string prefabName)
            : this(PrefabManager.LoadAssetBundle(assetBundleFileName, Assembly.GetCallingAssembly()), prefabName, Assembly.GetCallingAssembly())
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Item(AssetBundle bundle, string prefabName) : this(bundle, prefabName, Assembly.GetCallingAssembly())
        {
        }

        private Item(AssetBundle bundle, string prefabName, Assembly owner)
        {
            Prefab = PrefabManager.RegisterPrefab(bundle, prefabName, true);
            this.owner = owner;
            registeredItems.Add(this);
        }

        /// <summary>Builds this item's recipes into the database, from its config entries where it has them.</summary>
        internal void AddRecipes(ObjectDB odb)
        {
            odb.m_recipes.RemoveAll(recipes.Contains);
            recipes.Clear();
            List<(string station, int level)> stations = Crafting.Stations;
            List<(string, int)> costs = RequiredItems.Requirements, upgradeCosts = RequiredUpgradeItems.Requirements;
            if (stations.Count > 0 && Configurable.HasFlag(Configurability.Recipe) && BindConfig() != null)
            {
                stations = new() { (stationEntry!.Value, levelEntry!.Value) };
                costs = Requirements.Parse(costsEntry!.Value, Prefab.name);
                upgradeCosts = Requirements.Parse(upgradeCostsEntry!.Value, Prefab.name);
            }
            foreach ((string station, int level) in stations)
            {
                Recipe recipe = ScriptableObject.CreateInstance<Recipe>();
                recipe.name = stations.Count > 1 ? $"Recipe_{Prefab.name}_{station}" : $"Recipe_{Prefab.name}";
                recipe.m_item = Prefab.GetComponent<ItemDrop>()!;
                recipe.m_amount = CraftAmount;
                recipe.m_craftingStation = Requirements.Station(station, Prefab.name);
                recipe.m_minStationLevel = level;
                recipe.m_resources = Requirements.Resolve(costs, upgradeCosts, Prefab.name);
                recipes.Add(recipe);
                odb.m_recipes.Add(recipe);
            }
        }

        private ConfigFile? BindConfig()
        {
            if (costsEntry != null) return costsEntry.ConfigFile;
            if (PrefabManager.ConfigOf(owner) is not { } config) return null;
            string section = Prefab.name;
            using (new Requirements.BatchSave(config))
            {
                stationEntry = config.Bind(section, "Crafting Station", Crafting.Stations[0].station, "The station the item is crafted at.");
                levelEntry = config.Bind(section, "Crafting Station Level", Crafting.Stations[0].level, "The station level needed to craft the item.");
                costsEntry = config.Bind(section, "Crafting Costs", Requirements.Format(RequiredItems.Requirements), "Item:amount pairs to craft the item, separated by commas.");
                upgradeCostsEntry = config.Bind(section, "Upgrade Costs", Requirements.Format(RequiredUpgradeItems.Requirements), "Item:amount pairs per upgrade level, separated by commas.");
            }
            return config;
        }
    }

    public static class PrefabManager
    {
        internal static readonly ManualLogSource Log = BepInEx.Logging.Logger.CreateLogSource("ItemManager");
        private static readonly Dictionary<string, AssetBundle> bundles = new();
        private static readonly List<GameObject> sceneOnlyPrefabs = new();
        private static readonly List<GameObject> objectDBPrefabs = new();

        static PrefabManager()
        {
            Harmony harmony = new("ItemManager");
            harmony.Patch(AccessTools.Method(typeof(ZNetScene), nameof(ZNetScene.Awake)), postfix: new HarmonyMethod(typeof(PrefabManager), nameof(Patch_ZNetSceneAwake)));
            harmony.Patch(AccessTools.Method(typeof(ObjectDB), nameof(ObjectDB.Awake)), postfix: new HarmonyMethod(typeof(PrefabManager), nameof(Patch_ObjectDBInit)));
            harmony.Patch(AccessTools.Method(typeof(ObjectDB), nameof(ObjectDB.CopyOtherDB)), postfix: new HarmonyMethod(typeof(PrefabManager), nameof(Patch_ObjectDBInit)));
        }

        /// <summary>Loads the asset bundle embedded in the calling plugin under that file name.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AssetBundle RegisterAssetBundle(string assetBundleFileName) => LoadAssetBundle(assetBundleFileName, Assembly.GetCallingAssembly());

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GameObject RegisterPrefab(string assetBundleFileName, string prefabName, bool addToObjectDb = false) =>
            RegisterPrefab(LoadAssetBundle(assetBundleFileName, Assembly.GetCallingAssembly()), prefabName, addToObjectDb);

        /// <summary>The prefab goes into ZNetScene when the game's ZNetScene wakes, and into ObjectDB too when asked.</summary>
        public static GameObject RegisterPrefab(AssetBundle assets, string prefabName, bool addToObjectDb = false)
        {
            GameObject prefab = assets.LoadAsset<GameObject>(prefabName)
                                ?? throw new ArgumentException($"The asset bundle holds no prefab {prefabName}");
            (addToObjectDb ? objectDBPrefabs : sceneOnlyPrefabs).Add(prefab);
            return prefab;
        }

        internal static AssetBundle LoadAssetBundle(string fileName, Assembly assembly)
        {
            if (bundles.TryGetValue(fileName, out AssetBundle? bundle)) return bundle;
            string resource = assembly.GetManifestResourceNames().Single(n => n.EndsWith(fileName, StringComparison.Ordinal));
            using Stream stream = assembly.GetManifestResourceStream(resource)!;
            return bundles[fileName] = AssetBundle.LoadFromStream(stream);
        }

        /// <summary>The config of the loaded plugin whose assembly this is.</summary>
        internal static ConfigFile? ConfigOf(Assembly assembly) =>
            Chainloader.PluginInfos.Values.FirstOrDefault(p => p.Instance?.GetType().Assembly == assembly)?.Instance!.Config;

        internal static void AddTo(List<GameObject> list, GameObject prefab)
        {
            if (!list.Contains(prefab)) list.Add(prefab);
        }

        private static void Patch_ZNetSceneAwake(ZNetScene __instance)
        {
            foreach (GameObject prefab in sceneOnlyPrefabs.Concat(objectDBPrefabs)) AddTo(__instance.m_prefabs, prefab);
        }

        private static void Patch_ObjectDBInit(ObjectDB __instance)
        {
            foreach (GameObject prefab in objectDBPrefabs)
            {
                AddTo(__instance.m_items, prefab);
                if (ZNetScene.instance) AddTo(ZNetScene.instance.m_prefabs, prefab);
            }
            foreach (Item item in Item.registeredItems) item.AddRecipes(__instance);
        }
    }

    /// <summary>Requirement lists, shared with the PieceManager replacement.</summary>
    internal static class Requirements
    {
        internal static string Format(IEnumerable<(string item, int amount)> list) => string.Join(",", list.Select(r => $"{r.item}:{r.amount}"));

        /// <summary>"Item:amount" pairs separated by commas; a pair that does not parse is logged and left out.</summary>
        internal static List<(string, int)> Parse(string text, string owner)
        {
            List<(string, int)> list = new();
            foreach (string pair in text.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                string[] parts = pair.Split(':');
                if (parts.Length == 2 && int.TryParse(parts[1], out int amount)) list.Add((parts[0].Trim(), amount));
                else PrefabManager.Log.LogWarning($"{owner}: the cost '{pair}' is not item:amount; left out");
            }
            return list;
        }

        internal static CraftingStation? Station(string name, string owner)
        {
            CraftingStation? station = ZNetScene.instance ? ZNetScene.instance.GetPrefab(name)?.GetComponent<CraftingStation>() : null;
            if (!station) PrefabManager.Log.LogWarning($"{owner}: no crafting station {name} is loaded");
            return station;
        }

        /// <summary>
        /// One requirement an item: an item in both lists gets its amount and its amount per
        /// level, one only in the upgrade list amount 0. Names no database item has are logged
        /// and left out.
        /// </summary>
        internal static Piece.Requirement[] Resolve(List<(string item, int amount)> costs, List<(string item, int amount)> upgradeCosts, string owner, Func<string, bool>? recover = null)
        {
            List<Piece.Requirement> result = new();
            IEnumerable<string> names = costs.Select(c => c.item).Concat(upgradeCosts.Select(c => c.item)).Distinct();
            foreach (string name in names)
            {
                ItemDrop? item = ObjectDB.instance.GetItemPrefab(name)?.GetComponent<ItemDrop>();
                if (!item)
                {
                    PrefabManager.Log.LogWarning($"{owner} needs {name}, which no loaded plugin holds: left out");
                    continue;
                }
                result.Add(new Piece.Requirement
                {
                    m_resItem = item!,
                    m_amount = costs.FirstOrDefault(c => c.item == name).amount,
                    m_amountPerLevel = upgradeCosts.FirstOrDefault(c => c.item == name).amount,
                    m_recover = recover?.Invoke(name) ?? true,
                });
            }
            return result.ToArray();
        }

        /// <summary>Binds several entries with one save of the file at the end.</summary>
        internal sealed class BatchSave : IDisposable
        {
            private readonly ConfigFile config;
            private readonly bool save;

            internal BatchSave(ConfigFile config)
            {
                this.config = config;
                save = config.SaveOnConfigSet;
                config.SaveOnConfigSet = false;
            }

            public void Dispose()
            {
                config.SaveOnConfigSet = save;
                if (save) config.Save();
            }
        }
    }
}
