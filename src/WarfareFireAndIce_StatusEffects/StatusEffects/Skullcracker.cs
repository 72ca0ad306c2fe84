/*
 * Makes a target weak to blunt damage after repeated hits from listed weapons. Each hit by the
 * local player with a weapon in Targets adds the counting Skullcracker effect to the target, using
 * the weapon's level. On its fifth SetLevel call, that effect adds the one named
 * WarfareFireAndIce_Skullcracker_ShreadResistance and removes itself. The
 * SE_WarfareFireAndIce_Skullcracker_Stacking class supplies that name and sets blunt to Weak for
 * its three-second life. The icon and VFX setters must run before AddSE creates the instances,
 * because the constructors copy these values.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace WarfareFireAndIce_StatusEffects.StatusEffects;

public static class Skullcracker
{
    private static GameObject VFX = null!;
    private static Sprite Icon = null!;
    /// <summary>
    /// Icon_Secondary is shown on the counting effect, while Icon goes on the follow-up effect.
    /// </summary>
    private static Sprite Icon_Secondary = null!;
    public static void UseVFX(GameObject vfx) => VFX = vfx;
    public static void UseIcon(Sprite icon) => Icon = icon;
    public static void UseIcon_Secondary(Sprite icon) => Icon_Secondary = icon;

    private static readonly Dictionary<string, int> Targets = new();
    /// <summary>
    /// Dictionary.Add throws on a duplicate prefab. The value is passed as the item level of each
    /// added effect.
    /// </summary>
    public static void AddToItem(string prefab, int value) => Targets.Add(prefab, value);

    [HarmonyPatch(typeof(Character), nameof(Character.Damage))]
    private static class Character_Damage_Patch
    {
        private static void Prefix(Character __instance, ref HitData hit)
        {
            if(!__instance.m_nview.IsValid()) return;
            if(hit.GetAttacker() != Player.m_localPlayer) return;
            if(WarfareFireAndIceUtils.TryGetAttackWeapon(out string prefab) && Targets.TryGetValue(prefab, out int level)){
                // Unlike Protector, the effect goes on the character that was hit, and resetTime
                // is true.
                __instance.m_seman.AddStatusEffect("WarfareFireAndIce_Skullcracker".GetStableHashCode(), true, level);
            }
        }
    }

    public class SE_WarfareFireAndIce_Skullcracker : StatusEffect
    {
        public SE_WarfareFireAndIce_Skullcracker()
        {
            name = "WarfareFireAndIce_Skullcracker";
            m_tooltip = "Skullcracker";
            m_name = "Skullcracker";
            m_ttl = 4f;
            m_icon = Icon_Secondary;
        }
        
        public int stack = 0;
        /// <summary>
        /// Example: hits one to four raise stack to 4 and return. The fifth reaches 5, adds the
        /// follow-up effect with the same item level and removes this counting effect.
        /// </summary>
        public override void SetLevel(int itemLevel, float skillLevel)
        {
            stack++;
            if(stack < 5) return;
            m_character.m_seman.AddStatusEffect("WarfareFireAndIce_Skullcracker_ShreadResistance".GetStableHashCode(), true, itemLevel);
            m_character.m_seman.RemoveStatusEffect(this, true);
        }
    }

    public class SE_WarfareFireAndIce_Skullcracker_Stacking : StatusEffect
    {
        public SE_WarfareFireAndIce_Skullcracker_Stacking()
        {
            // This name differs from the class name. The counting effect and AddSE both find the
            // effect by this string.
            name = "WarfareFireAndIce_Skullcracker_ShreadResistance";
            m_tooltip = "Skullcracker";
            m_name = "Skullcracker";
            m_ttl = 3f;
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

        public int shread = 0;
        public override void SetLevel(int itemLevel, float skillLevel) => shread = itemLevel;
        public override void ModifyDamageMods(ref HitData.DamageModifiers modifiers)
        {
            // Replaces whatever blunt modifier the target already had, rather than combining with
            // it.
            modifiers.m_blunt = HitData.DamageModifier.Weak;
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

    private static void AddSE(ObjectDB odb)
    {
        if(ObjectDB.instance == null || ObjectDB.instance.m_items.Count == 0 || ObjectDB.instance.GetItemPrefab("Amber") == null) return;
        if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Skullcracker"))
        {
            var status = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Skullcracker>();
            odb.m_StatusEffects.Add(status);
        }
        if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Skullcracker_ShreadResistance"))
        {
            var status = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Skullcracker_Stacking>();
            odb.m_StatusEffects.Add(status);
        }
    }
}
