/*
 * Reads the drop prefab name of the weapon used in the local player's current attack, returning
 * false when there is no player, attack or weapon prefab.
 */
namespace WarfareFireAndIce_StatusEffects.StatusEffects;

public static class WarfareFireAndIceUtils
{
    public static bool TryGetAttackWeapon(out string prefab)
    {
        prefab = "";
        if (!Player.m_localPlayer) return false;

        var currentAttack = Player.m_localPlayer.m_currentAttack;
        if (currentAttack == null || currentAttack.m_weapon?.m_dropPrefab == null) return false;
        
        prefab = currentAttack.m_weapon.m_dropPrefab.name;
        return true;
    }
}
