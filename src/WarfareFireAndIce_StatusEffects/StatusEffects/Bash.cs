using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace WarfareFireAndIce_StatusEffects.StatusEffects;

public static class Bash
{
	private static readonly Dictionary<string, int> Targets = new();
	private static GameObject? VFX = null;
	public static void UseVFX(GameObject vfx) => VFX = vfx;
	public static void AddToItem(string prefab, int value) => Targets.Add(prefab, value);

	[HarmonyPatch(typeof(Character), nameof(Character.Damage))]
	private static class Character_Damage_Patch
	{
		private static void Prefix(Character __instance, ref HitData hit)
		{
			if (!__instance.m_nview.IsValid()) return;
			if (hit.GetAttacker() != Player.m_localPlayer)  return;
			// Primary attacks only. Secondary attacks never stagger.
			if (WarfareFireAndIceUtils.TryGetAttackWeapon(out string itemName) && Targets.TryGetValue(itemName, out int value) && !Player.m_localPlayer.m_currentAttackIsSecondary)
			{
				// Random.Range with ints excludes 100, so rolls are 0 to 99. The value is the chance
				// in percent: 25 gives 25%, 0 never staggers, and 100 or more always does.
				var random = Random.Range(0, 100);
				if (random < value)
				{
					__instance.Stagger(Vector3.zero);
					if (VFX) Object.Instantiate(VFX, __instance.transform.position, Quaternion.identity);
				}
			}
		}
	}
}
