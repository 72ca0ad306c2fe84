/*
 * Speeds up the local player for a short time after they hit something with a registered weapon.
 * The Character.Damage prefix applies the effect to the player, not the target, with the weapon's
 * value as its level. The effect then multiplies movement speed by a bonus that grows over up to
 * three stacks. The ObjectDB patches register the effect; the icon must be set before then,
 * because the constructor copies it.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WarfareFireAndIce_StatusEffects.StatusEffects
{
    public static class Ghost
    {
        private static readonly Dictionary<string, int> Targets = new();
        private static GameObject VFX;
        private static Sprite Icon;

        public static void UseVFX(GameObject vfx) => VFX = vfx;
        public static void UseIcon(Sprite icon) => Icon = icon;
        /// <summary>
        /// Dictionary.Add throws on a duplicate prefab name.
        /// </summary>
        public static void AddToItem(string prefab, int value) => Targets.Add(prefab, value);

        /// <summary>
        /// Registers the effect only once the live ObjectDB has items and resolves the Amber
        /// prefab; the name check stops a second copy.
        /// </summary>
        private static void AddSE(ObjectDB odb)
        {
            if (ObjectDB.instance == null || ObjectDB.instance.m_items.Count == 0)
                return;

            if (ObjectDB.instance.GetItemPrefab("Amber") == null)
                return;

            if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Ghost"))
            {
                SE_WarfareFireAndIce_Ghost se = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Ghost>();
                odb.m_StatusEffects.Add(se);
            }

        }

        [HarmonyPatch(typeof(Character), nameof(Character.Damage))]
        private static class Character_Damage_Patch
        {
            /// <summary>
            /// This prefix takes neither the struck character nor its network view, so any hit
            /// whose attacker is the local player can add a stack.
            /// </summary>
            static void Prefix(ref HitData hit)
            {
                if (hit.GetAttacker() != Player.m_localPlayer)
                    return;

                if (WarfareFireAndIceUtils.TryGetAttackWeapon(out string itemName))
                {
                    if (Targets.TryGetValue(itemName, out int value))
                    {
                        // The true flag restarts the 3-second lifetime, so stacks last while hits
                        // come less than 3 seconds apart.
                        Player.m_localPlayer.m_seman.AddStatusEffect("WarfareFireAndIce_Ghost".GetStableHashCode(), true, value);
                    }
                }
            }
        }

        public class SE_WarfareFireAndIce_Ghost : StatusEffect
        {
            public int stack = 0;
            public int modifier = 0;
            public SE_WarfareFireAndIce_Ghost()
            {
                name = "WarfareFireAndIce_Ghost";
                m_tooltip = "Ghost";
                m_name = "Ghost";
                m_ttl = 3;
                m_icon = Icon;
            }
            public override void ModifySpeed(float baseSpeed, ref float speed)
            {
                // For example, a level of 2 at the three-stack cap multiplies speed by 1 + 0.05 ×
                // 2 × 3 = 1.3.
                speed *= (1f + (0.05f * modifier * stack));
            }

            public override void SetLevel(int itemLevel, float skillLevel)
            {
                // Each application adds one stack, up to a maximum of three, and keeps the latest
                // level.
                stack = Mathf.Min(3, stack + 1);
                modifier = itemLevel;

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
