/*
 * Applies Juggernaut when the local player hits a character with a weapon registered through
 * AddToItem, passing the registered value as level. The counting effect, on its fifth level
 * setting, adds a second effect and cuts its own lifetime to 0.1 s; the second effect makes the
 * target Weak to pierce. Both are added to ObjectDB after its Awake and CopyOtherDB once the
 * global database holds Amber; the second one's constructor reads VFX and Icon, so those setters
 * must run first.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace WarfareFireAndIce_StatusEffects.StatusEffects;

/// <summary>
/// Five hits on a target, each less than 6 s after the last, make it briefly weak to pierce damage.
/// </summary>
public static class Juggernaut
{
    private static GameObject VFX = null!;
    private static Sprite Icon = null!;
    public static void UseVFX(GameObject vfx) => VFX = vfx;
    public static void UseIcon(Sprite icon) => Icon = icon;

    /// <summary>
    /// Keys are weapon prefab names; registering one twice makes Add throw.
    /// </summary>
    private static readonly Dictionary<string, int> Targets = new();
    public static void AddToItem(string prefab, int value) => Targets.Add(prefab, value);

    [HarmonyPatch(typeof(Character), nameof(Character.Damage))]
    private static class Character_Damage_Patch
    {
        private static void Prefix(Character __instance, ref HitData hit)
        {
            if(!__instance.m_nview.IsValid()) return;
            if(hit.GetAttacker() != Player.m_localPlayer) return;
            if(WarfareFireAndIceUtils.TryGetAttackWeapon(out string prefab) && Targets.TryGetValue(prefab, out int level)){
                __instance.m_seman.AddStatusEffect("WarfareFireAndIce_Juggernaut".GetStableHashCode(), true, level);
            }
        }
    }

    public class SE_WarfareFireAndIce_Juggernaut : StatusEffect
    {
        public SE_WarfareFireAndIce_Juggernaut()
        {
            name = "WarfareFireAndIce_Juggernaut";
            m_tooltip = "Juggernaut";
            m_name = "Juggernaut";
            m_ttl = 6f;
        }
        public int stack = 0;
        public override void SetLevel(int itemLevel, float skillLevel)
        {
            stack++;
            // stack is never reset, so each call after the fifth repeats the add of the second
            // effect.
            if(stack < 5) return;

            m_character.m_seman.AddStatusEffect("WarfareFireAndIce_Juggernaut_ShreadResistance".GetStableHashCode(), true, itemLevel);
            // Not removed, unlike Impale's counter; it is left to expire a tenth of a second
            // later.
            m_ttl = 0.1f;
        }
    }

    public class SE_WarfareFireAndIce_Juggernaut_Stacking : StatusEffect
    {
        public SE_WarfareFireAndIce_Juggernaut_Stacking()
        {
            // This name, the one hashed in the counting effect's SetLevel and the one AddSE
            // searches for must stay equal, since the effect is requested by the stable hash of
            // its name.
            name = "WarfareFireAndIce_Juggernaut_ShreadResistance";
            m_tooltip = "Juggernaut";
            m_name = "Juggernaut";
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

        public int shread = 0;
        public override void SetLevel(int itemLevel, float skillLevel) => shread = itemLevel;
        public override void ModifyDamageMods(ref HitData.DamageModifiers modifiers)
        {
            // Replaces any pierce modifier the target had, and the first time modifiers are
            // gathered through this effect its lifetime drops to 0.1 s, so the weakness lasts only
            // briefly past that.
            modifiers.m_pierce = HitData.DamageModifier.Weak;
            m_ttl = 0.1f;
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
        // Tests the global instance, not odb; once it passes, each effect is added only if none of
        // its name is listed, so repeated calls keep one copy.
        if(ObjectDB.instance == null || ObjectDB.instance.m_items.Count == 0 || ObjectDB.instance.GetItemPrefab("Amber") == null) return;
        if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Juggernaut"))
        {
            var status = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Juggernaut>();
            odb.m_StatusEffects.Add(status);
        }
        if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Juggernaut_ShreadResistance"))
        {
            var status = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Juggernaut_Stacking>();
            odb.m_StatusEffects.Add(status);
        }
    }
}
