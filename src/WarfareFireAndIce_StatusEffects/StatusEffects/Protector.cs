/*
 * Gives the local player a one-time block bonus after repeated hits with listed weapons. When the
 * local player damages any character with a weapon in Targets, the Damage prefix adds a counting
 * effect to the player. On its fourth count, that effect swaps itself for the stacking effect. The
 * GetBlockPower postfix then adds a flat bonus to the result once and removes the stacking effect.
 * AddSE registers both effects in the ObjectDB, and UseVFX and UseIcon must run before that
 * because the constructor copies these static values.
 */
using System;
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace WarfareFireAndIce_StatusEffects.StatusEffects;

public static class Protector 
{
    /// <summary>
    /// VFX and Icon are read only in the stacking effect's constructor, so setting them later
    /// leaves instances that already exist unchanged.
    /// </summary>
    private static GameObject VFX = null!;
    private static Sprite Icon = null!;
    public static void UseVFX(GameObject vfx) => VFX = vfx;
    public static void UseIcon(Sprite icon) => Icon = icon;

    /// <summary>
    /// Weapon prefab names that trigger the effect; adding a prefab twice has no effect, since this
    /// is a set.
    /// </summary>
    private static readonly HashSet<string> Targets = new();
    public static void AddToItem(string prefab) => Targets.Add(prefab);

    [HarmonyPatch(typeof(Character), nameof(Character.Damage))]
    private static class Character_Damage_Patch
    {
        private static void Prefix(Character __instance, ref HitData hit)
        {
            if(!__instance.m_nview.IsValid()) return;
            // Only hits dealt by this client's local player count; hits from other players or
            // creatures are ignored.
            if(hit.GetAttacker() != Player.m_localPlayer) return;
            if(WarfareFireAndIceUtils.TryGetAttackWeapon(out string prefab) && Targets.Contains(prefab)){
                // The effect goes on the player, not on the target. The key is the stable hash of
                // the same string the counting effect sets as its name, which is how the lookup
                // finds it.
                Player.m_localPlayer.m_seman.AddStatusEffect("WarfareFireAndIce_Protector".GetStableHashCode(), true);
            }
        }
    }

    public class SE_WarfareFireAndIce_Protector : StatusEffect
    {
        public int stack = 0;
        public SE_WarfareFireAndIce_Protector()
        {
            name = "WarfareFireAndIce_Protector";
            m_tooltip = "Protector";
            m_name = "Protector";
            m_ttl = 6f;
        }

        /// <summary>
        /// Example: the first three calls raise stack to 1, 2 and 3 and return. The fourth reaches
        /// 4, adds the stacking effect with the same item level and removes this effect, and its
        /// count is discarded with it.
        /// </summary>
        public override void SetLevel(int itemLevel, float skillLevel)
        {
            stack++;
            if(stack < 4) return;
            m_character.m_seman.AddStatusEffect("WarfareFireAndIce_Protector_Stacking".GetStableHashCode(), true, itemLevel);
            m_character.m_seman.RemoveStatusEffect(this, true);
        }
    }

    public class SE_WarfareFireAndIce_Protector_Stacking : StatusEffect
    {
        public SE_WarfareFireAndIce_Protector_Stacking()
        {
            name = "WarfareFireAndIce_Protector_Stacking";
            m_tooltip = "Protector";
            m_name = "Protector";
            m_ttl = 6f;
            m_icon = Icon;
            m_startEffects = new EffectList()
            {
                m_effectPrefabs = new[]
                    {
                        new EffectList.EffectData()
                        {
                            m_attach = true,
                            m_enabled = true,
                            m_inheritParentRotation = true,
                            m_inheritParentScale = true,
                            m_prefab = VFX,
                            m_randomRotation = false,
                            m_scale = true
                        }
                    }
            };
        }
    }

    [HarmonyPatch(typeof(ItemDrop.ItemData), nameof(ItemDrop.ItemData.GetBlockPower), typeof(float))]
    private static class ItemData_GetBlockPower_Patch
    {
        /// <summary>
        /// The bonus depends only on the local player's status, not on which item's block power is
        /// being asked for.
        /// </summary>
        private static void Postfix(ItemDrop.ItemData __instance, ref float __result)
        {
            // A dedicated server, or the game before a player spawns, has no local player.
            if (!Player.m_localPlayer) return;
            SE_WarfareFireAndIce_Protector_Stacking? SE = Player.m_localPlayer.GetSEMan().GetStatusEffect("WarfareFireAndIce_Protector_Stacking".GetStableHashCode()) as SE_WarfareFireAndIce_Protector_Stacking;
            if(SE == null) return;
            // Adds a flat 1000000000 and then removes the effect, so only the first GetBlockPower
            // call after gaining it gets the bonus.
            __result += 1000000000.0f;
            Player.m_localPlayer.GetSEMan().RemoveStatusEffect(SE, true);
        }
    }

    [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.Awake))]
    public static class ObjectDBAwake
    {
        public static void Postfix(ObjectDB __instance) => AddSE(__instance);
    }

    [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.CopyOtherDB))]
    public static class ObjectDBCopyOtherDB
    {
        public static void Postfix(ObjectDB __instance) => AddSE(__instance);
    }

    /// <summary>
    /// Returns early until ObjectDB.instance exists with items loaded and an Amber prefab present.
    /// The name checks stop the Awake and CopyOtherDB postfixes from adding duplicates.
    /// </summary>
    private static void AddSE(ObjectDB odb)
    {
        if(ObjectDB.instance == null || ObjectDB.instance.m_items.Count == 0 || ObjectDB.instance.GetItemPrefab("Amber") == null) return;
        if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Protector"))
        {
            var status = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Protector>();
            odb.m_StatusEffects.Add(status);
        }
        if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Protector_Stacking"))
        {
            var status = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Protector_Stacking>();
            odb.m_StatusEffects.Add(status);
        }
    }
}
