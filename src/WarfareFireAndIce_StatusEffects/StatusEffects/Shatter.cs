/*
 * Makes hit targets take more damage with each hit from a listed weapon. For hits by the local
 * player, the Damage prefix sends an RPC carrying the weapon's level to the target's network view.
 * The handler registered in the Character.Awake postfix adds the Shatter effect. If the effect is
 * already active, it instead adds the level to Multiplier and restarts the timer. While the effect
 * is active, OnDamaged scales each incoming hit by 5 percent per Multiplier point.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace WarfareFireAndIce_StatusEffects.StatusEffects;

public static class Shatter
{
    static GameObject VFX=null!;
    static Sprite Icon = null!;
    public static void UseVFX(GameObject vfx) => VFX = vfx;
    public static void UseIcon(Sprite icon) => Icon = icon;

    private static readonly Dictionary<string, int> Targets = new();
    /// <summary>
    /// Dictionary.Add throws if the same prefab is added twice. The value is how much each hit
    /// raises Multiplier.
    /// </summary>
    public static void AddToItem(string prefab, int value) => Targets.Add(prefab, value);

    [HarmonyPatch(typeof(Character), nameof(Character.Damage))]
    private static class Character_Damage_Patch
    {
        private static void Prefix(Character __instance, ref HitData hit)
        {
            if(!__instance.m_nview.IsValid()) return;
            if(hit.GetAttacker() != Player.m_localPlayer) return;
            if(WarfareFireAndIceUtils.TryGetAttackWeapon(out string prefab) && Targets.TryGetValue(prefab, out int level))
            {
                // The single int argument must match the Register<int> handler in the Awake patch.
                __instance.m_nview.InvokeRPC("SE_WarfareFireAndIce_Shatter", new object[] { level });
            }
        }
    }

    public class SE_WarfareFireAndIce_Shatter : StatusEffect
    {
        public SE_WarfareFireAndIce_Shatter()
        {
            name = "WarfareFireAndIce_Shatter";
            m_tooltip = "Shatter";
            m_name = "Shatter";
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
        public int Multiplier = 0;
        public override void OnDamaged(HitData hit, Character? attacker)
        {
            // Example: three hits from a weapon with value 2 give Multiplier 6, so the modifier is
            // 1 + 6 × 0.05 = 1.3. Multiplier 0 gives 1.0, which leaves the hit unchanged.
            float modifier = 1f + (Multiplier * 0.05f);
            hit.ApplyModifier(modifier);
        }
    }

    [HarmonyPatch(typeof(Character), nameof(Character.Awake))]
    private static class Character_Awake_Patch
    {
        private static void Postfix(Character __instance)
        {
            // Registered on every character, so any character that receives the RPC can apply or
            // extend the effect.
            __instance.m_nview.Register<int>("SE_WarfareFireAndIce_Shatter", (_, value) =>
            {
                StatusEffect? se = __instance.m_seman.GetStatusEffect("WarfareFireAndIce_Shatter".GetStableHashCode());
                if(se)
                {
                    ((SE_WarfareFireAndIce_Shatter)se).Multiplier += value;
                    se.ResetTime();
                }
                else
                {
                    // A fresh effect gets Multiplier set right after the add, so it starts at the
                    // sent value. Both casts assume the entry with this hash is an
                    // SE_WarfareFireAndIce_Shatter.
                    se = __instance.m_seman.AddStatusEffect("WarfareFireAndIce_Shatter".GetStableHashCode());
                    if (se)
                    {
                        ((SE_WarfareFireAndIce_Shatter)se).Multiplier = value;
                    }
                }
            });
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
        // Uses the same loading guard as the other effects and adds the effect only if no entry
        // already has this name.
        if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Shatter"))
        {
            var status = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Shatter>();
            odb.m_StatusEffects.Add(status);
        }
    }
}
