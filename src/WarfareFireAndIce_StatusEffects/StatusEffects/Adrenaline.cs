/*
 * Gives the local player a stamina refill after repeated hits with chosen weapons. AddToItem maps
 * a weapon prefab to a level. When the local player lands a hit with a mapped weapon, the
 * Character.Damage prefix adds the Adrenaline status effect to the player at that level. The
 * effect counts its SetLevel calls; on the fifth it restores stamina scaled by the level and
 * removes itself. AddSE puts one effect template into each ObjectDB after Awake and after
 * CopyOtherDB.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace WarfareFireAndIce_StatusEffects.StatusEffects;

public static class Adrenaline
{
	private static readonly Dictionary<string, int> Targets = new();
	private static GameObject? VFX = null;
	private static Sprite? Icon = null;
	public static void UseVFX(GameObject vfx) => VFX = vfx;
	public static void UseIcon(Sprite icon) => Icon = icon;
	/// <summary>
	/// Dictionary.Add throws if the same prefab is added twice.
	/// </summary>
	public static void AddToItem(string prefab, int minimumItemLevel) => Targets.Add(prefab, minimumItemLevel);

	private static void AddSE(ObjectDB odb)
	{
		// Returns until ObjectDB.instance holds items, including an Amber prefab.
		if (ObjectDB.instance == null || ObjectDB.instance.m_items.Count <= 0 || !ObjectDB.instance.GetItemPrefab("Amber"))
			return;

		// The name lookup keeps the two postfixes from adding a second copy.
		if (!odb.m_StatusEffects.Find(se => se.name == "WarfareFireAndIce_Adrenaline"))
		{
			SE_WarfareFireAndIce_Adrenaline statusEffect = ScriptableObject.CreateInstance<SE_WarfareFireAndIce_Adrenaline>();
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
				// The effect goes on the attacking player, not on the character that was hit.
				Player.m_localPlayer.m_seman.AddStatusEffect("WarfareFireAndIce_Adrenaline".GetStableHashCode(), true, value);
			}
		}
	}

	public class SE_WarfareFireAndIce_Adrenaline : StatusEffect
	{
		public int stack = 0;

		public SE_WarfareFireAndIce_Adrenaline()
		{
			name = "WarfareFireAndIce_Adrenaline";
			m_tooltip = "Adrenaline";
			m_name = "Adrenaline";
			m_ttl = 6f;
			// Icon is read when the instance is created, so UseIcon must run before AddSE.
			m_icon = Icon;
		}

		public override void SetLevel(int itemLevel, float skillLevel)
		{
			stack++;
			if (stack < 5)
				return;

			if (VFX) Instantiate(VFX, m_character.transform.position, m_character.transform.rotation);
			// Example: max stamina 100 and level 35 give 100 * 35 / 350 = 10 stamina.
			var stamina = Player.m_localPlayer.GetMaxStamina() * itemLevel / 350f;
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
