/*
 * Sets a target burning when the local player hits it with the secondary attack of a registered
 * weapon. Setup code registers weapons with AddToItem and sets the icon and effect prefab. Those
 * must be set before the ObjectDB patches create the status effect, because its constructor copies
 * them. Once the effect is in the database, the Character.Damage prefix applies it to the struck
 * character by name hash. While active, the effect deals fire damage each second, scaled by the
 * weapon's value.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using System.Collections.Generic;
using UnityEngine;


namespace WarfareFireAndIce_StatusEffects.StatusEffects
{
    public static class BurningSecondaryAttack
    {
        /// <summary>
        /// Maps a weapon prefab name to the value passed on as the effect's level. Dictionary.Add
        /// throws on a duplicate name, so each weapon can be registered only once.
        /// </summary>
        private static readonly Dictionary<string, int> Targets = new();
        private static GameObject VFX;
        private static Sprite Icon;

        public static void UseVFX(GameObject vfx) => VFX = vfx;
        public static void UseIcon(Sprite icon) => Icon = icon;
        public static void AddToItem(string prefab, int value) => Targets.Add(prefab, value);

        /// <summary>
        /// Adds nothing until the live ObjectDB has items and can resolve the Amber prefab. The
        /// name lookup stops repeated Awake or CopyOtherDB calls from adding a second instance.
        /// </summary>
        private static void AddSE(ObjectDB odb)
        {
            if (ObjectDB.instance == null || ObjectDB.instance.m_items.Count == 0)
                return;
            if (ObjectDB.instance.GetItemPrefab("Amber") == null)
                return;

            if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_BurningSecondaryAttack"))
            {
                SE_WarfareFireAndIce_BurningSecondaryAttack se = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_BurningSecondaryAttack>();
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
                        // Primary attacks with a registered weapon end here, so only secondary
                        // attacks burn.
                        if (!Player.m_localPlayer.m_currentAttackIsSecondary) return;
                        // The weapon's value becomes the level that SetLevel stores. The true flag
                        // restarts the 6-second lifetime when a burning target is hit again.
                        __instance.m_seman.AddStatusEffect("WarfareFireAndIce_BurningSecondaryAttack".GetStableHashCode(), true, value);
                    }
                }
            }
        }
        public class SE_WarfareFireAndIce_BurningSecondaryAttack : StatusEffect
        {
            public float counter = 0;
            public int percentage = 0;

            public SE_WarfareFireAndIce_BurningSecondaryAttack()
            {
                name = "WarfareFireAndIce_BurningSecondaryAttack";
                m_tooltip = "BurningSecondaryAttack";
                m_name = "BurningSecondaryAttack";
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
                percentage = itemLevel;
            }

            public override void UpdateStatusEffect(float dt)
            {
                base.UpdateStatusEffect(dt);
                // Resetting the counter to zero, rather than subtracting one, drops the frame
                // overshoot, so ticks come at one second or slightly more.
                counter += dt;
                if (counter >= 1)
                {
                    counter = 0;
                    // Each tick deals max health × level × 0.00125. For example, a level of 20 on
                    // 500 max health gives 12.5 fire damage per second, which is 2.5% of max
                    // health.
                    var damage = m_character.GetMaxHealth() * percentage * 0.00125f;
                    // No attacker is set on this hit, so when it passes back through
                    // Character.Damage, the attacker checks in these prefixes stop it from
                    // triggering effects again.
                    HitData hit = new HitData();
                    hit.m_damage.m_fire = damage;
                    hit.m_point = m_character.transform.position;
                    m_character.Damage(hit);
                }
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
