/*
 * Applies a bleed to characters hit by the local player's secondary attack with chosen weapons.
 * The Character.Damage prefix adds the effect directly, with no hit counter, at the level mapped
 * in Targets. The effect stores that level and every second deals pierce damage scaled by the
 * target's max health. AddSE registers the template in ObjectDB after Awake and after CopyOtherDB.
 * It reads Icon and VFX at that moment, so UseIcon and UseVFX must come first.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace WarfareFireAndIce_StatusEffects.StatusEffects;

public static class BleedingSecondaryAttack
{
	private static readonly Dictionary<string, int> Targets = new();
	private static GameObject? VFX = null;
	private static Sprite? Icon = null;
	public static void UseVFX(GameObject vfx) => VFX = vfx;
	public static void UseIcon(Sprite icon) => Icon = icon;
	public static void AddToItem(string prefab, int value) => Targets.Add(prefab, value);
	
	private static void AddSE(ObjectDB odb)
	{
		if (ObjectDB.instance == null || ObjectDB.instance.m_items.Count <= 0 || !ObjectDB.instance.GetItemPrefab("Amber"))
			return;
		
		if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_BleedingSecondaryAttack"))
		{
			SE_WarfareFireAndIce_BleedingSecondaryAttack statusEffect = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_BleedingSecondaryAttack>();
			odb.m_StatusEffects.Add(statusEffect);
		}
	}

	[HarmonyPatch(typeof(Character), nameof(Character.Damage))]
	private static class Character_Damage_Patch
	{
		private static void Prefix(Character __instance, ref HitData hit)
		{
			if (!__instance.m_nview.IsValid()) return;
			if (hit.GetAttacker() != Player.m_localPlayer)  return;
			// Primary attacks are skipped; the flag is read from the local player, not from the
			// hit.
			if (WarfareFireAndIceUtils.TryGetAttackWeapon(out string itemName) && Targets.TryGetValue(itemName, out int value) && Player.m_localPlayer.m_currentAttackIsSecondary)
			{
				__instance.m_seman.AddStatusEffect("WarfareFireAndIce_BleedingSecondaryAttack".GetStableHashCode(), true, value);
			}
		}
	}
	
	public class SE_WarfareFireAndIce_BleedingSecondaryAttack : StatusEffect
	{
		public float counter;
		public int percentage;

		public SE_WarfareFireAndIce_BleedingSecondaryAttack()
		{
			name = "WarfareFireAndIce_BleedingSecondaryAttack";
			m_tooltip = "BleedingSecondaryAttack";
			m_name = "BleedingSecondaryAttack";
			m_ttl = 6f;
			m_icon = Icon;
			m_startEffects = new EffectList()
			{
				m_effectPrefabs = new EffectList.EffectData[]
				{
					new()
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
			// A later SetLevel call replaces the level rather than adding to it.
			percentage = itemLevel;
		}

		public override void UpdateStatusEffect(float dt)
		{
			base.UpdateStatusEffect(dt);
			counter += dt;
			// Ticks once counter reaches one second; the remainder is discarded when it is zeroed.
			if (counter >= 1f)
			{
				counter = 0;

				// Example: max health 400 and level 10 give 400 * 10 * 0.00075 = 3 pierce damage
				// per tick, for about six ticks in the 6 second lifetime.
				var damage = m_character.GetMaxHealth() * percentage * 0.00075f;
				HitData hit = new();
				hit.m_damage.m_pierce = damage;
				hit.m_point = m_character.transform.position;
				m_character.Damage(hit);
			}
		}
	}
	
	[HarmonyPatch(typeof(ObjectDB), "Awake")]
	public static class ObjectDBAwake
	{
		public static void Postfix(ObjectDB __instance)
		{
			AddSE(__instance);
		}
	}

	[HarmonyPatch(typeof(ObjectDB), "CopyOtherDB")]
	public static class ObjectDBCopyOtherDB
	{
		public static void Postfix(ObjectDB __instance)
		{
			AddSE(__instance);
		}
	}
}
