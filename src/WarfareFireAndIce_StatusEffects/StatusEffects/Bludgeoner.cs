/*
 * Makes a target weak to blunt damage after repeated hits from chosen weapons by the local player.
 * The Character.Damage prefix adds the Bludgeoner counter effect to the hit character at the level
 * mapped in Targets. On its fifth SetLevel call, the counter adds the ShreadResistance effect and
 * removes itself. That second effect, built from the class named Bludgeoner_Stacking, sets the
 * target's blunt modifier to Weak for its 3 second lifetime. AddSE registers both templates in
 * ObjectDB after Awake and after CopyOtherDB.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace WarfareFireAndIce_StatusEffects.StatusEffects;

public static class Bludgeoner
{
	private static readonly Dictionary<string, int> Targets = new();
	private static GameObject? VFX = null;
	private static Sprite? Icon = null;
	private static Sprite? Icon_Secondary = null;
	public static void UseVFX(GameObject vfx) => VFX = vfx;
	public static void UseIcon(Sprite icon) => Icon = icon;
	/// <summary>
	/// The secondary icon goes on the counter effect, and the main icon on the blunt-weakness
	/// effect.
	/// </summary>
	public static void UseIcon_Secondary(Sprite icon) => Icon_Secondary = icon;	
	public static void AddToItem(string prefab, int value) => Targets.Add(prefab, value);
	
	private static void AddSE(ObjectDB odb)
	{
		if (ObjectDB.instance == null || ObjectDB.instance.m_items.Count <= 0 || !ObjectDB.instance.GetItemPrefab("Amber"))
			return;
		
		if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Bludgeoner"))
		{
			SE_WarfareFireAndIce_Bludgeoner statusEffect = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Bludgeoner>();
			odb.m_StatusEffects.Add(statusEffect);
		}
		
		// Looked up by the effect's name string, which differs from its class name.
		if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Bludgeoner_ShreadResistance"))
		{
			SE_WarfareFireAndIce_Bludgeoner_Stacking statusEffect = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Bludgeoner_Stacking>();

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
				__instance.m_seman.AddStatusEffect("WarfareFireAndIce_Bludgeoner".GetStableHashCode(), true, value);
			}
		}
	}
	
	public class SE_WarfareFireAndIce_Bludgeoner : StatusEffect
	{
		public int stack = 0;

		public SE_WarfareFireAndIce_Bludgeoner()
		{
			name = "WarfareFireAndIce_Bludgeoner";
			m_tooltip = "Bludgeoner";
			m_name = "Bludgeoner";
			m_ttl = 3f;
			// Icon_Secondary is read when the template is created, so UseIcon_Secondary must run
			// before AddSE.
			m_icon = Icon_Secondary;
		}

		public override void SetLevel(int itemLevel, float skillLevel)
		{
			stack++;
			// Calls one to four only count; the fifth hands the level on to the weakness effect.
			if (stack < 5)
				return;
			
			// The hash must match the name set in the Bludgeoner_Stacking constructor.
			m_character.m_seman.AddStatusEffect("WarfareFireAndIce_Bludgeoner_ShreadResistance".GetStableHashCode(), true, itemLevel);
			m_character.m_seman.RemoveStatusEffect(this);
		}
	}
	
	public class SE_WarfareFireAndIce_Bludgeoner_Stacking : StatusEffect
	{
		public int shread;

		public SE_WarfareFireAndIce_Bludgeoner_Stacking()
		{
			name = "WarfareFireAndIce_Bludgeoner_ShreadResistance";
			m_tooltip = "Bludgeoner";
			m_name = "Bludgeoner";
			m_ttl = 3f;
			// Icon and VFX are captured at creation, like the counter's icon.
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
			shread = itemLevel;
		}

		public override void ModifyDamageMods(ref HitData.DamageModifiers modifiers)
		{
			// Overwrites whatever blunt modifier the character had, including a resistance or
			// immunity, with Weak.
			modifiers.m_blunt = HitData.DamageModifier.Weak;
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
