/*
 * Makes a target bleed once the local player has hit it often enough with chosen weapons. The
 * Character.Damage prefix adds the Bleeding counter effect to the hit character at the level
 * mapped in Targets. After its fourth SetLevel call, the counter adds Bleeding_Stacking at the
 * same level and removes itself. Bleeding_Stacking then deals pierce damage each second, scaled by
 * the target's max health and the level, until its time runs out. AddSE registers both templates
 * in ObjectDB after Awake and after CopyOtherDB.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace WarfareFireAndIce_StatusEffects.StatusEffects;

public static class Bleeding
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
		
		if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Bleeding"))
		{
			SE_WarfareFireAndIce_Bleeding statusEffect = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Bleeding>();
			odb.m_StatusEffects.Add(statusEffect);
		}

		// The damage-over-time template must be registered too, because the counter effect adds it
		// by name hash.
		if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Bleeding_Stacking"))
		{
			SE_WarfareFireAndIce_Bleeding_Stacking statusEffect = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Bleeding_Stacking>();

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
			if (WarfareFireAndIceUtils.TryGetAttackWeapon(out string itemName) && Targets.TryGetValue(itemName, out int value))
			{
				// Unlike Adrenaline, the effect goes on the character that was hit.
				__instance.m_seman.AddStatusEffect("WarfareFireAndIce_Bleeding".GetStableHashCode(), true, value);
			}
		}
	}
	
	public class SE_WarfareFireAndIce_Bleeding : StatusEffect
	{
		public int stack = 0;

		public SE_WarfareFireAndIce_Bleeding()
		{
			name = "WarfareFireAndIce_Bleeding";
			m_tooltip = "Bleeding";
			m_name = "Bleeding";
			m_ttl = 4f;
		}

		public override void SetLevel(int itemLevel, float skillLevel)
		{
			stack++;
			if (stack < 4)
				return;
			
			m_character.m_seman.AddStatusEffect("WarfareFireAndIce_Bleeding_Stacking".GetStableHashCode(), true, itemLevel);
			m_character.m_seman.RemoveStatusEffect(this);
		}
	}
	
	public class SE_WarfareFireAndIce_Bleeding_Stacking : StatusEffect
	{
		public float counter;
		public int maxHP;

		public SE_WarfareFireAndIce_Bleeding_Stacking()
		{
			name = "WarfareFireAndIce_Bleeding_Stacking";
			m_tooltip = "Bleeding";
			m_name = "Bleeding";
			m_ttl = 4f;
			// Icon and VFX are read here, when AddSE creates the template, so UseIcon and UseVFX
			// must run before it.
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
			maxHP = itemLevel;
		}

		public override void UpdateStatusEffect(float dt)
		{
			base.UpdateStatusEffect(dt);
			counter += dt;
			// counter is zeroed rather than reduced, so any time past one second is dropped and
			// ticks can run slightly slower than once per second.
			if (counter >= 1f)
			{
				counter = 0;
				// Example: max health 200 and level 20 give 200 * 20 * 0.00125 = 5 pierce damage
				// per tick.
				var damage = m_character.GetMaxHealth() * maxHP * 0.00125f;
				// The hit sets only pierce damage and a point, with no attacker.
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
