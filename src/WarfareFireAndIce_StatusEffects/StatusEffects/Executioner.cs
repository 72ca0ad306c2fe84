/*
 * Raises the damage of registered weapons against targets at or below a quarter of their health,
 * without using a status effect.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using System.Collections.Generic;
using UnityEngine;

namespace WarfareFireAndIce_StatusEffects.StatusEffects
{
    public static class Executioner
    {
        private static readonly Dictionary<string, int> Targets = new();
        private static GameObject VFX;

        public static void UseVFX(GameObject vfx) => VFX = vfx;
        /// <summary>
        /// Dictionary.Add throws on a duplicate prefab name. The prefix reads the stored number as
        /// a percentage damage bonus.
        /// </summary>
        public static void AddToItem(string prefab, int minimumItemLevel) => Targets.Add(prefab, minimumItemLevel);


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
                        float maxHealth = __instance.GetMaxHealth();
                        float health = __instance.GetHealth();
                        // The check uses health from before this hit. For example, at 100 of 500
                        // health (ratio 0.2) with a value of 50, damage is multiplied by 1 + 50 /
                        // 100 = 1.5. Dividing by 100f keeps values under 100 from rounding to
                        // zero.
                        if (health / maxHealth <= 0.25f) hit.ApplyModifier(1f + value / 100f);
                    }
                }
            }
        }

    }

}
