/*
 * Gives a registered weapon a slash weakness after a run of six hits. Each local-player hit with a
 * listed weapon re-applies a counter to the struck character, shown with the secondary icon. On
 * the sixth application, the counter adds a one-second effect that shows the main icon and visual
 * and marks slash damage as Weak. The counter then removes itself, so the next hit counts from
 * zero. The ObjectDB patches register both effects; both icons and the effect prefab must be set
 * before then, because the constructors copy them.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using System.Collections.Generic;
using UnityEngine;

namespace WarfareFireAndIce_StatusEffects.StatusEffects
{
    public static class HacknSlash
    {
        /// <summary>
        /// Dictionary.Add throws on a duplicate prefab name. Each weapon's value is passed on as
        /// the level of both effects.
        /// </summary>
        private static readonly Dictionary<string, int> Targets = new();
        private static GameObject VFX;
        private static Sprite Icon;
        private static Sprite Icon_Secondary;

        public static void UseVFX(GameObject vfx) => VFX = vfx;
        public static void UseIcon(Sprite icon) => Icon = icon;
        public static void UseIcon_Secondary(Sprite icon) => Icon_Secondary = icon;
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

            if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_HacknSlash"))
            {
                SE_WarfareFireAndIce_HacknSlash se = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_HacknSlash>();
                odb.m_StatusEffects.Add(se);
            }
            if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_HacknSlash_ShreadResistance"))
            {
                SE_WarfareFireAndIce_HacknSlash_Stacking se = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_HacknSlash_Stacking>();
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
                        // The true flag restarts the counter's 2.5-second lifetime, so all six
                        // hits must each come within 2.5 seconds of the one before.
                        __instance.m_seman.AddStatusEffect("WarfareFireAndIce_HacknSlash".GetStableHashCode(), true, value);
                    }
                }
            }
        }
        public class SE_WarfareFireAndIce_HacknSlash : StatusEffect
        {
            /// <summary>
            /// Hit count for this counter instance; removing the counter discards it, and a new
            /// instance starts from zero.
            /// </summary>
            public int stack = 0;

            public SE_WarfareFireAndIce_HacknSlash()
            {
                name = "WarfareFireAndIce_HacknSlash";
                m_tooltip = "HacknSlash";
                m_name = "HacknSlash";
                m_ttl = 2.5f;
                m_icon = Icon_Secondary;
            }

            public override void SetLevel(int itemLevel, float skillLevel)
            {
                // Calls one to five only count. On the sixth, the weakness effect is added with
                // the weapon's value before the counter removes itself. This ends the counter at
                // once, instead of shortening its lifetime as the Decapitator counters do.
                stack++;
                if (stack < 6) return;
                m_character.m_seman.AddStatusEffect("WarfareFireAndIce_HacknSlash_ShreadResistance".GetStableHashCode(), true, itemLevel);
                m_character.m_seman.RemoveStatusEffect(this, true);

            }
        }
        public class SE_WarfareFireAndIce_HacknSlash_Stacking : StatusEffect
        {
            public int shread;

            public SE_WarfareFireAndIce_HacknSlash_Stacking()
            {
                name = "WarfareFireAndIce_HacknSlash_ShreadResistance";
                m_tooltip = "HacknSlash";
                m_name = "HacknSlash";
                // The weakness lasts one second. If another proc lands while it is active, the
                // true flag restarts it instead of adding a second copy.
                m_ttl = 1;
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
            public override void ModifyDamageMods(ref HitData.DamageModifiers modifiers)
            {
                // This method leaves the lifetime unchanged, so the weakness lasts the full
                // second.
                modifiers.m_slash = HitData.DamageModifier.Weak;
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
