// Replacement for the CreatureManager library (no registry serves it): own code, written from the
// plugin's calls. The creature's prefab reaches ZNetScene; its spawn settings are kept, and no
// spawn system is rebuilt.
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace CreatureManager
{
    public class Creature
    {
        internal static readonly List<Creature> registeredCreatures = new();

        public GameObject Prefab { get; }
        public Heightmap.Biome Biome = Heightmap.Biome.Meadows;
        /// <summary>Seconds between spawn checks; 0 never checks.</summary>
        public int CheckSpawnInterval = 600;
        public bool CanHaveStars = true;
        /// <summary>The most of this creature spawned near a player at once.</summary>
        public int Maximum = 1;

        static Creature()
        {
            new Harmony("CreatureManager").Patch(AccessTools.Method(typeof(ZNetScene), nameof(ZNetScene.Awake)),
                postfix: new HarmonyMethod(typeof(Creature), nameof(Patch_ZNetSceneAwake)));
        }

        public Creature(AssetBundle bundle, string prefabName)
        {
            Prefab = bundle.LoadAsset<GameObject>(prefabName) ?? throw new System.ArgumentException($"The asset bundle holds no creature {prefabName}");
            registeredCreatures.Add(this);
        }

        private static void Patch_ZNetSceneAwake(ZNetScene __instance)
        {
            foreach (Creature creature in registeredCreatures) ItemManager.PrefabManager.AddTo(__instance.m_prefabs, creature.Prefab);
        }
    }
}
