/*
 * Makes a target briefly weak to blunt damage after six hits from listed weapons. Each hit by the
 * local player with a weapon in Targets adds the counting SmashnBash effect to the target, using
 * the weapon's level. On the sixth SetLevel call, that effect adds the one named
 * WarfareFireAndIce_SmashnBash_ShreadResistance and removes itself. That follow-up effect, the
 * SE_WarfareFireAndIce_SmashnBash_Stacking class, sets blunt to Weak. Both effects use an m_ttl of
 * 1, shorter than the similar effects. The icon and VFX setters must run before AddSE, because the
 * constructors copy these values.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace WarfareFireAndIce_StatusEffects.StatusEffects;

public static class SmashnBash
{
    private static GameObject VFX = null!;
    private static Sprite Icon = null!;
    /// <summary>
    /// Icon_Secondary marks the counting effect, while Icon marks the follow-up effect.
    /// </summary>
    private static Sprite Icon_Secondary = null!;
    public static void UseVFX(GameObject vfx) => VFX = vfx;
    public static void UseIcon(Sprite icon) => Icon = icon;
    public static void UseIcon_Secondary(Sprite icon) => Icon_Secondary = icon;

    private static readonly Dictionary<string, int> Targets = new();
    /// <summary>
    /// Dictionary.Add throws if a prefab is added twice. The value becomes the item level passed on
    /// to the follow-up effect.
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
                // Applied to the character that was hit, with resetTime true.
                __instance.m_seman.AddStatusEffect("WarfareFireAndIce_SmashnBash".GetStableHashCode(), true, level);
            }
        }
    }

    public class SE_WarfareFireAndIce_SmashnBash : StatusEffect
    {
        public SE_WarfareFireAndIce_SmashnBash()
        {
            name = "WarfareFireAndIce_SmashnBash";
            m_tooltip = "SmashnBash";
            m_name = "SmashnBash";
            // m_ttl is 1 rather than the 4 to 6 used by the similar counting effects.
            m_ttl = 1f;
            m_icon = Icon_Secondary;
        }
        public int stack = 0;
        /// <summary>
        /// Example: hits one to five raise stack to 5 and return. The sixth reaches 6, adds the
        /// follow-up effect with the same item level and removes this effect, and its count is
        /// discarded with it.
        /// </summary>
        public override void SetLevel(int itemLevel, float skillLevel)
        {
            stack++;
            if(stack < 6) return;

            m_character.m_seman.AddStatusEffect("WarfareFireAndIce_SmashnBash_ShreadResistance".GetStableHashCode(), true, itemLevel);
            m_character.m_seman.RemoveStatusEffect(this,true);
        }
    }

    public class SE_WarfareFireAndIce_SmashnBash_Stacking : StatusEffect
    {
        public SE_WarfareFireAndIce_SmashnBash_Stacking()
        {
            // The counting effect and AddSE both use this string, not the class name, to find the
            // effect.
            name = "WarfareFireAndIce_SmashnBash_ShreadResistance";
            m_tooltip = "SmashnBash";
            m_name = "SmashnBash";
            m_ttl = 1f;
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
            // Replaces any blunt modifier the target had while this effect is active.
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
        // Waits until ObjectDB.instance exists with items loaded and an Amber prefab present. The
        // name checks keep repeated Awake and CopyOtherDB calls from adding duplicate entries.
        if(ObjectDB.instance == null || ObjectDB.instance.m_items.Count == 0 || ObjectDB.instance.GetItemPrefab("Amber") == null) return;
        if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_SmashnBash"))
        {
            var status = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_SmashnBash>();
            odb.m_StatusEffects.Add(status);
        }
        if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_SmashnBash_ShreadResistance"))
        {
            var status = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_SmashnBash_Stacking>();
            odb.m_StatusEffects.Add(status);
        }
    }
}
