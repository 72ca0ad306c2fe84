/*
 * Speeds up the local player after a run of hits with a registered weapon. Each local-player hit
 * with a listed weapon re-applies a counter effect to the player. The sixth application adds a
 * 6-second effect that multiplies speed by 1.4 and shows the icon and visual; the counter then
 * removes itself, so counting starts over. Weapons are registered by prefab name only, with no
 * per-weapon value. The icon and effect prefab must be set before the ObjectDB patches create the
 * effects, because the constructor copies them.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace WarfareFireAndIce_StatusEffects.StatusEffects
{
    public static class Haste
    {
        /// <summary>
        /// Names of weapons that build Haste; adding the same name twice is ignored by the set
        /// instead of throwing.
        /// </summary>
        private static readonly HashSet<string> Targets = new();
        private static GameObject VFX;
        private static Sprite Icon;

        public static void UseVFX(GameObject vfx) => VFX = vfx;
        public static void UseIcon(Sprite icon) => Icon = icon;
        public static void AddToItem(string prefab) => Targets.Add(prefab);

        /// <summary>
        /// Adds each effect only when the database has none of that name, and only once the live
        /// ObjectDB has items and resolves the Amber prefab.
        /// </summary>
        private static void AddSE(ObjectDB odb)
        {
            if (ObjectDB.instance == null || ObjectDB.instance.m_items.Count == 0)
                return;

            if (ObjectDB.instance.GetItemPrefab("Amber") == null)
                return;

            if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Haste"))
            {
                SE_WarfareFireAndIce_Haste se = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Haste>();
                odb.m_StatusEffects.Add(se);
            }
            if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Haste_Stacking"))
            {
                SE_WarfareFireAndIce_Haste_Stacking se = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Haste_Stacking>();
                odb.m_StatusEffects.Add(se);
            }

        }

        [HarmonyPatch(typeof(Character), nameof(Character.Damage))]
        private static class Character_Damage_Patch
        {
            static void Prefix(Character __instance, ref HitData hit)
            {
                // The struck character's network view is checked, but the effect goes on the local
                // player, not on the target.
                if (!__instance.m_nview.IsValid())
                    return;

                if (hit.GetAttacker() != Player.m_localPlayer)
                    return;

                if (WarfareFireAndIceUtils.TryGetAttackWeapon(out string itemName))
                {
                    if (Targets.Contains(itemName))
                    {
                        // The true flag restarts the counter's 6-second lifetime on every
                        // qualifying hit.
                        Player.m_localPlayer.m_seman.AddStatusEffect("WarfareFireAndIce_Haste".GetStableHashCode(), true);
                    }
                }
            }
        }
        public class SE_WarfareFireAndIce_Haste : StatusEffect
        {
            public float counter = 0;
            public int percentage = 0;

            private int stack = 0;

            public SE_WarfareFireAndIce_Haste()
            {
                name = "WarfareFireAndIce_Haste";
                m_tooltip = "Haste";
                m_name = "Haste";
                m_ttl = 6;
            }
    
            public override void SetLevel(int itemLevel, float skillLevel)
            {
                // The first five calls only count. On the sixth, the speed effect is added and
                // this counter is removed, so as long as hits come less than 6 seconds apart,
                // every sixth hit grants the boost again.
                stack++;
                if (stack < 6) return;
                m_character.m_seman.AddStatusEffect("WarfareFireAndIce_Haste_Stacking".GetStableHashCode(), true, itemLevel);
                m_character.m_seman.RemoveStatusEffect(this, true);
            }
            
        }
        public class SE_WarfareFireAndIce_Haste_Stacking : StatusEffect
        {
            public SE_WarfareFireAndIce_Haste_Stacking()
            {
                name = "WarfareFireAndIce_Haste_Stacking";
                m_tooltip = "Haste";
                m_name = "Haste";
                m_ttl = 6;
                m_icon = Icon;
                m_startEffects = new EffectList()
                {
                    m_effectPrefabs = new EffectList.EffectData[]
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
            public override void ModifySpeed(float baseSpeed, ref float speed)
            {
                // A flat 40% boost that doesn't depend on level; for example, a speed of 5 becomes
                // 7.
                speed *= 1.4f;
            }
        }
        [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.Awake))]
        public static class ObjectDBAwake
        {
            public static void Postfix(ObjectDB __instance)
            {
                AddSE(__instance);
            }
        }
        [HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.CopyOtherDB))]
        public static class ObjectDBCopyOtherDB
        {
            public static void Postfix(ObjectDB __instance)
            {
                AddSE(__instance);
            }
        }

    }
}
