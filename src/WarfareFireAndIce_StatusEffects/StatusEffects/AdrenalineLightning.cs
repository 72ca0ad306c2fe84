/*
 * Restores part of the local player's stamina after repeated hits with chosen weapons. It follows
 * the same flow as Adrenaline, but under its own effect name and with a smaller scale. AddToItem
 * maps weapon prefabs to levels. When the local player hits with a mapped weapon, the
 * Character.Damage prefix adds the AdrenalineLightning effect to the player at that level. The
 * effect counts SetLevel calls; on the fifth it grants stamina, plays the VFX if one is set, and
 * removes itself. Both ObjectDB postfixes call AddSE to register the effect template.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace WarfareFireAndIce_StatusEffects.StatusEffects;

public static class AdrenalineLightning
{
	private static readonly Dictionary<string, int> Targets = new();
	private static GameObject? VFX = null;
	private static Sprite? Icon = null;
	public static void UseVFX(GameObject vfx) => VFX = vfx;
	public static void UseIcon(Sprite icon) => Icon = icon;
	/// <summary>
	/// A duplicate prefab makes Dictionary.Add throw.
	/// </summary>
	public static void AddToItem(string prefab, int value) => Targets.Add(prefab, value);

	private static void AddSE(ObjectDB odb)
	{
		if (ObjectDB.instance == null || ObjectDB.instance.m_items.Count <= 0 || !ObjectDB.instance.GetItemPrefab("Amber"))
			return;

		// Checked by name so that Awake and CopyOtherDB together still leave one template.
		if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_AdrenalineLightning"))
		{
			SE_WarfareFireAndIce_AdrenalineLightning statusEffect = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_AdrenalineLightning>();
			odb.m_StatusEffects.Add(statusEffect);
		}
	}

	[HarmonyPatch(typeof(Character), nameof(Character.Damage))]
	private static class Character_Damage_Patch
	{
		private static void Prefix(Character __instance, ref HitData hit)
		{
			if (!__instance.m_nview.IsValid()) return;
			// Only hits dealt by the local player go on.
			if (hit.GetAttacker() != Player.m_localPlayer)  return;
			if (WarfareFireAndIceUtils.TryGetAttackWeapon(out string itemName) && Targets.TryGetValue(itemName, out int value))
			{
				Player.m_localPlayer.m_seman.AddStatusEffect("WarfareFireAndIce_AdrenalineLightning".GetStableHashCode(), true, value);
			}
		}
	}

	public class SE_WarfareFireAndIce_AdrenalineLightning : StatusEffect
	{
		public int stack = 0;

		public SE_WarfareFireAndIce_AdrenalineLightning()
		{
			name = "WarfareFireAndIce_AdrenalineLightning";
			m_tooltip = "AdrenalineLightning";
			m_name = "AdrenalineLightning";
			m_ttl = 6f;
			// Icon is read when the instance is created, so UseIcon must run before AddSE.
			m_icon = Icon;
		}

		public override void SetLevel(int itemLevel, float skillLevel)
		{
			// stack counts calls on this instance: calls one to four only refresh it, and the
			// fifth pays out.
			stack++;
			if (stack < 5)
				return;

			if (VFX) Instantiate(VFX, m_character.transform.position, m_character.transform.rotation);
			// Example: max stamina 120 and level 40 give 120 * 40 / 400 = 12 stamina.
			var stamina = Player.m_localPlayer.GetMaxStamina() * itemLevel / 400f;
			Player.m_localPlayer.AddStamina(stamina);
			m_character.m_seman.RemoveStatusEffect(this);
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
