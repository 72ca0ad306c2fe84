/*
 * Turns four hits from a registered weapon into a short slash weakness on the target. Each
 * local-player hit with a listed weapon re-applies a counting effect to the struck character. On
 * its fourth application, the counter adds a second effect that carries the icon and visual, marks
 * slash damage as Weak, then cuts its own lifetime short. The ObjectDB patches register both
 * effects; the icon and effect prefab must be set before that, because the second constructor
 * copies them.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using System.Collections.Generic;
using UnityEngine;

namespace WarfareFireAndIce_StatusEffects.StatusEffects
{
    public static class Decapitator4
    {
        /// <summary>
        /// Dictionary.Add throws on a duplicate prefab name. Each weapon's value is passed on as
        /// the level of both effects.
        /// </summary>
        private static readonly Dictionary<string, int> Targets = new();
        private static GameObject VFX;
        private static Sprite Icon;

        public static void UseVFX(GameObject vfx) => VFX = vfx;
        public static void UseIcon(Sprite icon) => Icon = icon;
        public static void AddToItem(string prefab, int value) => Targets.Add(prefab, value);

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

            if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Decapitator"))
            {
                SE_WarfareFireAndIce_Decapitator se = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Decapitator>();
                odb.m_StatusEffects.Add(se);
            }
            if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Decapitator_ShreadResistance"))
            {
                SE_WarfareFireAndIce_Decapitator_Stacking se = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Decapitator_Stacking>();
                odb.m_StatusEffects.Add(se);
            }
        }

        [HarmonyPatch(typeof(Character), nameof(Character.Damage))]
        private static class Character_Damage_Patch
        {
            static void Prefix(Character __instance, ref HitData hit)
            {
                if (!__instance.m_nview.IsValid())
                    return;

                if (hit.GetAttacker() != Player.m_localPlayer)
                    return;

                if (WarfareFireAndIceUtils.TryGetAttackWeapon(out string itemName))
                {
                    if (Targets.TryGetValue(itemName, out int value))
                    {
                        // The true flag restarts the counter's 6-second lifetime, which keeps the
                        // count alive while hits come less than 6 seconds apart.
                        __instance.m_seman.AddStatusEffect("WarfareFireAndIce_Decapitator".GetStableHashCode(), true, value);
                    }
                }
            }
        }
        public class SE_WarfareFireAndIce_Decapitator : StatusEffect
        {
            /// <summary>
            /// Counts applications to this instance; a newly created instance starts again from
            /// zero.
            /// </summary>
            public int stack = 0;

            public SE_WarfareFireAndIce_Decapitator()
            {
                name = "WarfareFireAndIce_Decapitator";
                m_tooltip = "Decapitator";
                m_name = "Decapitator";
                m_ttl = 6;
            }

            public override void SetLevel(int itemLevel, float skillLevel)
            {
                // Calls one to three only count. From the fourth on, the weakness effect is added
                // with the weapon's value, and the counter's lifetime drops to 0.1 seconds, so it
                // expires almost at once and a new count can begin.
                stack++;
                if (stack < 4) return;
                m_character.m_seman.AddStatusEffect("WarfareFireAndIce_Decapitator_ShreadResistance".GetStableHashCode(), true, itemLevel);
                m_ttl = 0.1f;
            }
        }
        public class SE_WarfareFireAndIce_Decapitator_Stacking : StatusEffect
        {
            public int shread;
            public SE_WarfareFireAndIce_Decapitator_Stacking()
            {
                name = "WarfareFireAndIce_Decapitator_ShreadResistance";
                m_tooltip = "Decapitator";
                m_name = "Decapitator";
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
            public override void SetLevel(int itemLevel, float skillLevel)
            {
                shread = itemLevel;
            }
            /// <summary>
            /// Besides making slash Weak, this shrinks the lifetime from 6 seconds to 0.1 the first
            /// time damage modifiers are read, so the weakness lasts only briefly after it is first
            /// used.
            /// </summary>
            public override void ModifyDamageMods(ref HitData.DamageModifiers modifiers)
            {
                modifiers.m_slash = HitData.DamageModifier.Weak;
                m_ttl = 0.1f;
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
