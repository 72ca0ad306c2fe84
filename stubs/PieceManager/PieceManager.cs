// Replacement for the PieceManager library (no registry serves it): own code, written from the
// plugin's calls. Build pieces reach ZNetScene and their tools' piece tables when the game starts.
// MaterialReplacer only records: no renderer or shader is rebuilt.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using BepInEx.Configuration;
using HarmonyLib;
using ItemManager;
using UnityEngine;

namespace PieceManager
{
    /// <summary>
    /// Only three tables exist here; the library's CraftingTable also names other game stations,
    /// such as the Cauldron and the Stonecutter.
    /// </summary>
    public enum CraftingTable
    {
        None,
        Workbench,
        Forge,
    }

    public class ExtendedPieceTools
    {
        internal readonly List<string> Tools = new();
        public void Add(string tool) => Tools.Add(tool);
    }

    public class BuildingPieceCategory
    {
        internal string Category = "";
        public void Set(string category) => Category = category;
    }

    public class CraftingStationSetting
    {
        internal string Station = "";

        /// <summary>One of the game's own stations.</summary>
        public void Set(CraftingTable table) => Station = table switch
        {
            CraftingTable.Workbench => "piece_workbench",
            CraftingTable.Forge => "forge",
            _ => "",
        };

        /// <summary>A station by its prefab name.</summary>
        public void Set(string customStation) => Station = customStation;
    }

    public class PieceRequirements
    {
        internal readonly List<(string item, int amount, bool recover)> Requirements = new();
        public void Add(string item, int amount, bool recover) => Requirements.Add((item, amount, recover));
    }

    public struct SpecialProperties
    {
        public bool NoConfig;
    }

    public class BuildPiece
    {
        private static readonly List<BuildPiece> registeredPieces = new();
        private readonly Assembly owner;
        private ConfigEntry<string>? costsEntry;

        public GameObject Prefab { get; }
        public readonly ExtendedPieceTools Tool = new();
        public readonly PieceRequirements RequiredItems = new();
        public readonly BuildingPieceCategory Category = new();
        public readonly CraftingStationSetting Crafting = new();
        public SpecialProperties SpecialProperties;

        static BuildPiece()
        {
            Harmony harmony = new("PieceManager");
            harmony.Patch(AccessTools.Method(typeof(ZNetScene), nameof(ZNetScene.Awake)), postfix: new HarmonyMethod(typeof(BuildPiece), nameof(Patch_ZNetSceneAwake)));
            harmony.Patch(AccessTools.Method(typeof(ObjectDB), nameof(ObjectDB.Awake)), postfix: new HarmonyMethod(typeof(BuildPiece), nameof(Patch_ObjectDBAwake)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BuildPiece(AssetBundle bundle, string prefabName)
        {
            Prefab = bundle.LoadAsset<GameObject>(prefabName) ?? throw new System.ArgumentException($"The asset bundle holds no piece {prefabName}");
            owner = Assembly.GetCallingAssembly();
            registeredPieces.Add(this);
        }

        private static void Patch_ZNetSceneAwake(ZNetScene __instance)
        {
            foreach (BuildPiece piece in registeredPieces) PrefabManager.AddTo(__instance.m_prefabs, piece.Prefab);
        }

        /// <summary>Sets each piece up and puts it into the table of each of its tools (the Hammer where none is named).</summary>
        private static void Patch_ObjectDBAwake(ObjectDB __instance)
        {
            foreach (BuildPiece piece in registeredPieces)
            {
                piece.Setup();
                foreach (string tool in piece.Tool.Tools.DefaultIfEmpty("Hammer"))
                {
                    PieceTable? table = __instance.GetItemPrefab(tool)?.GetComponent<ItemDrop>()?.m_itemData.m_shared.m_buildPieces;
                    if (table) PrefabManager.AddTo(table!.m_pieces, piece.Prefab);
                    else PrefabManager.Log.LogWarning($"{piece.Prefab.name}: no tool {tool} with a piece table is loaded");
                }
            }
        }

        private void Setup()
        {
            Piece piece = Prefab.GetComponent<Piece>()!;
            List<(string item, int amount)> costs = RequiredItems.Requirements.Select(r => (r.item, r.amount)).ToList();
            if (!SpecialProperties.NoConfig && BindConfig()) costs = Requirements.Parse(costsEntry!.Value, Prefab.name);
            piece.m_resources = Requirements.Resolve(costs, new(), Prefab.name,
                name => RequiredItems.Requirements.FirstOrDefault(r => r.item == name).recover);
            piece.m_category = Category.Category;
            piece.m_craftingStation = Crafting.Station == "" ? null : Requirements.Station(Crafting.Station, Prefab.name);
        }

        private bool BindConfig()
        {
            if (costsEntry != null) return true;
            if (PrefabManager.ConfigOf(owner) is not { } config) return false;
            costsEntry = config.Bind(Prefab.name, "Crafting Costs",
                Requirements.Format(RequiredItems.Requirements.Select(r => (r.item, r.amount))),
                "Item:amount pairs to build the piece, separated by commas.");
            return true;
        }
    }

    public static class MaterialReplacer
    {
        /// <summary>
        /// Two shader kinds exist here; the library's ShaderType lists further kinds.
        /// </summary>
        public enum ShaderType
        {
            VegetationShader,
            CustomCreature,
        }

        /// <summary>The objects whose materials the game would switch to its own shader.</summary>
        public static readonly Dictionary<GameObject, ShaderType> ObjectsForShaderReplace = new();

        public static void RegisterGameObjectForShaderSwap(GameObject go, ShaderType type) => ObjectsForShaderReplace[go] = type;
    }
}
