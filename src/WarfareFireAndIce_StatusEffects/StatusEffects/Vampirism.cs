/*
 * Gives listed weapons a stacking Vampirism effect: each hit by the local player with a weapon in
 * Targets adds or refreshes the effect, passing the weapon's value as the level. On the fifth
 * SetLevel call the player heals that percentage of max health, the optional VFX spawns, and the
 * effect removes itself. UseVFX, UseIcon and AddToItem fill the static state; the icon is read
 * when the effect is constructed.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;


namespace WarfareFireAndIce_StatusEffects.StatusEffects
{
    public static class Vampirism
    {
        /// <summary>
        /// Maps a weapon's drop prefab name to the heal percentage; AddToItem uses Dictionary.Add,
        /// so the same prefab added twice throws.
        /// </summary>
        static readonly Dictionary<string, int> Targets = new();

        private static GameObject VFX;
        private static Sprite Icon;

        public static void UseVFX(GameObject vfx) => VFX = vfx;
        public static void UseIcon(Sprite icon) => Icon = icon;
        public static void AddToItem(string prefab, int value) => Targets.Add(prefab, value);

        /// <summary>
        /// Registers the effect only once ObjectDB has items, with Amber present.
        /// </summary>
        private static void AddSE(ObjectDB odb)
        {
            if (!ObjectDB.instance || ObjectDB.instance.m_items.Count == 0 || !ObjectDB.instance.GetItemPrefab("Amber"))
                return;
            
            // The name lookup keeps repeated Awake or CopyOtherDB calls from adding a second copy.
            if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Vampirism"))
            {
                SE_WarfareFireAndIce_Vampirism se = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Vampirism>();
                        
                odb.m_StatusEffects.Add(se);
            }
        }
        [HarmonyPatch(typeof(Character), nameof(Character.Damage))]
        static class Character_Damage_Patch
        {
            static void Prefix(ref HitData hit)
            {
                // Only hits dealt by the local player count.
                if (hit.GetAttacker() != Player.m_localPlayer)
                    return;
            
                // The weapon comes from the player's current attack, not from the HitData.
                if (WarfareFireAndIceUtils.TryGetAttackWeapon(out string prefab) && Targets.TryGetValue(prefab, out int value))
                {
                    // The hash of this name matches the name set in the constructor.
                    Player.m_localPlayer.m_seman.AddStatusEffect("WarfareFireAndIce_Vampirism".GetStableHashCode(), true, value);
                }
            }
        }
        public class SE_WarfareFireAndIce_Vampirism : StatusEffect
        {
            public int stack;
            
            public SE_WarfareFireAndIce_Vampirism()
            {
                name = "WarfareFireAndIce_Vampirism";
                m_tooltip = "Vampirism";
                m_name = "Vampirism";
                m_ttl = 6f;
                m_icon = Icon;
            }
            /// <summary>
            /// Every hit lands here, so stack counts hits while the same instance lives; after 6
            /// seconds without a hit it expires.
            /// </summary>
            public override void SetLevel(int itemLevel, float skillLevel)
            {
                ++stack;

                if (stack < 5) return;
               
                // Example: 200 max health and value 5 give 200 × 5 × 0.01 = 10 health.
                var value = m_character.GetMaxHealth() * itemLevel * 0.01f;
                m_character.Heal(value);
                if (VFX) Instantiate(VFX, m_character.transform.position, m_character.transform.rotation);
                
                // Removing it means the next hit starts a new count.
                m_character.m_seman.RemoveStatusEffect(this, true);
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
