/*
 * Checks plugin patches on game systems by driving game objects directly: the animator speed for
 * the local player's weapon, the refill of listed mine rocks, hit methods that lose a log line,
 * and the max-summons message. The tests share the fixture's Player through the "game" collection
 * and change its current attack, so the attack-speed test resets the player before and after.
 * EnvMan.instance.m_totalSeconds serves as the game clock for the rock refill.
 */
using System.Linq;
using HarmonyLib;
using UnityEngine;
using Xunit;
using static GameFixture;

[Collection("game")]
public class GameSystemsTests(GameFixture game)
{
    [Fact]
    public void AttackSpeedFollowsTheLocalPlayersWeaponAndAttack()
    {
        game.ResetPlayer();
        CharacterAnimEvent Visual(Character character)
        {
            CharacterAnimEvent anim = new GameObject("Visual").AddComponent<CharacterAnimEvent>();
            anim.m_character = character;
            anim.m_animator = anim.gameObject.AddComponent<Animator>();
            return anim;
        }
        CharacterAnimEvent mine = Visual(game.Player), other = Visual(NewTarget());
        // Sets the player's current attack, puts the animator speed back to 1 and runs one fixed
        // update of 0.02 s, so any speed other than 1 comes from the patch.
        float Speed(CharacterAnimEvent anim, string? weapon, bool secondary = false)
        {
            game.Player.m_currentAttack = weapon == null ? null : new Attack { m_weapon = new ItemDrop.ItemData { m_dropPrefab = ObjectDB.instance.GetItemPrefab(weapon) } };
            game.Player.m_currentAttackIsSecondary = secondary;
            anim.m_animator.speed = 1f;
            anim.CustomFixedUpdate(0.02f);
            return anim.m_animator.speed;
        }
        // The listed battleaxe gives 1.4 on primary and 1.3 on secondary; an unlisted weapon or no
        // attack leaves 1.
        Assert.Equal(1.4f, Speed(mine, "BattleaxeNjord_TW"));
        Assert.Equal(1.3f, Speed(mine, "BattleaxeNjord_TW", secondary: true));
        Assert.Equal(1f, Speed(mine, "ClaymoreJotunn_TW"));
        Assert.Equal(1f, Speed(mine, null));
        // The player's attack is listed, but this animator belongs to another character, so its
        // speed stays 1.
        Assert.Equal(1f, Speed(other, "BattleaxeNjord_TW"));
        // Clears the current attack, so later tests do not inherit the weapon.
        game.ResetPlayer();
    }

    /// <summary>Places a rock as the game does: a copy of its prefab, loaded on the ZDO it had, if any.</summary>
    private static MineRock Place(GameObject prefab, ZDO? zdo = null)
    {
        // Set before Instantiate so the copy's view takes this ZDO; with null it gets a new one.
        ZNetView.m_initZDO = zdo;
        return Object.Instantiate(prefab).GetComponent<MineRock>()!;
    }

    /// <summary>A prefab of the game's own rocks, which the plugin does not bring: two areas of 5 health.</summary>
    private static GameObject GameRock(string name)
    {
        GameObject prefab = new(name);
        prefab.AddComponent<ZNetView>();
        MineRock rock = prefab.AddComponent<MineRock>();
        rock.m_health = 5f;
        // The array's length sets the area count that MineOut walks.
        rock.m_hitAreas = new GameObject[2];
        return prefab;
    }

    /// <summary>A pickaxe hit of 10 on one hit area.</summary>
    private static void MineArea(MineRock rock, int area)
    {
        HitData hit = new();
        // 10 against an area health of 5 empties the area in one hit.
        hit.m_damage.m_pickaxe = 10f;
        rock.m_nview.InvokeRPC("Hit", hit, area);
    }

    private static void MineOut(MineRock rock)
    {
        for (int area = 0; area < rock.m_hitAreas.Length; area++) MineArea(rock, area);
    }

    [Fact]
    public void ListedMineRocksRefillAfter36GameHours()
    {
        // One plugin rock and one game rock, both refilled by the plugin.
        foreach (GameObject prefab in new[] { ZNetScene.instance.GetPrefab("MineRock_Tyranium_TW")!, GameRock("MineRock_Meteorite") })
        {
            EnvMan.instance.m_totalSeconds = 500000;
            // The second copy has its own ZDO, which shows that the state is kept per rock.
            MineRock rock = Place(prefab), other = Place(prefab);
            ZDO zdo = rock.m_nview.m_zdo!;
            if (rock.m_hitAreas.Length > 1)
            {
                // One area mined out while others stand: the rock is not empty, so no time is kept.
                EnvMan.instance.m_totalSeconds = 400000;
                MineArea(rock, 0);
                // While any area still stands, the key stays 0.
                Assert.Equal(0, zdo.GetInt("Tellarix_MR5_Reload"));
                EnvMan.instance.m_totalSeconds = 500000;
            }
            MineOut(rock);
            // A listed rock still exists after it is mined out, and the time it was emptied is
            // kept on its ZDO.
            Assert.True(rock);
            Assert.Equal(500000, zdo.GetInt("Tellarix_MR5_Reload"));
            Assert.Equal(other.GetHealth(), other.GetAreaHealth(0));
            Assert.Equal(0, other.m_nview.m_zdo!.GetInt("Tellarix_MR5_Reload"));

            // 36 hours is 129600 s; one second short, the rock loads empty and keeps its time.
            EnvMan.instance.m_totalSeconds = 500000 + 3600 * 36 - 1;
            MineRock early = Place(prefab, zdo);
            Assert.All(Enumerable.Range(0, early.m_hitAreas.Length), area => Assert.True(early.GetAreaHealth(area) <= 0f));
            Assert.Equal(500000, zdo.GetInt("Tellarix_MR5_Reload"));

            // At exactly 36 hours the areas are full again and the key is cleared to 0.
            EnvMan.instance.m_totalSeconds = 500000 + 3600 * 36;
            MineRock again = Place(prefab, zdo);
            Assert.All(Enumerable.Range(0, again.m_hitAreas.Length), area => Assert.Equal(again.GetHealth(), again.GetAreaHealth(area)));
            Assert.Equal(0, zdo.GetInt("Tellarix_MR5_Reload"));
        }
        MineRock unlisted = Place(GameRock("MineRock_Copper"));
        MineOut(unlisted);
        // An unlisted rock is destroyed as usual and never gets the key.
        Assert.False(unlisted);
        Assert.Equal(0, unlisted.m_nview.m_zdo!.GetInt("Tellarix_MR5_Reload"));
    }

    [Fact]
    public void HitPatchesTakeOutTheLogStatementAndTheHitStillLands()
    {
        // Checks that the unpatched methods load a "Mine rock" string, so the missing log line
        // below shows that the patch removed it.
        foreach (var method in new[] { AccessTools.Method(typeof(MineRock), "RPC_Hit"), AccessTools.Method(typeof(MineRock5), "DamageArea") })
            Assert.Contains(PatchProcessor.GetOriginalInstructions(method), i => i.operand is string s && s.StartsWith("Mine rock"));

        MineRock rock = Place(GameRock("MineRock_Copper"));
        MineRock5 big = new GameObject("rock5").AddComponent<MineRock5>();
        big.m_areaHealth = new[] { 10f };
        HitData hit = new() { m_point = new Vector3(1, 2, 3) };
        hit.m_damage.m_pickaxe = 4f;
        bool destroyed = true;
        string log = Capture(() =>
        {
            rock.m_nview.InvokeRPC("Hit", hit, 0);
            destroyed = big.DamageArea(0, hit);
        });
        Assert.DoesNotContain("Mine rock", log);
        // 5 health less 4 pickaxe leaves 1; for the big rock, 10 less 4 leaves 6, so it is not
        // destroyed.
        Assert.Equal(1f, rock.GetAreaHealth(0));
        Assert.Equal(6f, big.m_areaHealth[0]);
        Assert.False(destroyed);
    }

    [Fact]
    public void TheMaxSummonsMessageNamesTheCreatureInEnglish()
    {
        GameObject imp = Object.Instantiate(ZNetScene.instance.GetPrefab("SummonedImp_TW")!);
        imp.GetComponent<Character>()!.m_name = "Imp";
        Tameable tame = imp.GetComponent<Tameable>()!;
        string log = Capture(() => tame.UnsummonMaxInstances(1));
        // The message names the creature and not the bare key.
        Assert.Contains("Player message: You can only have one Imp at a time", log);
        Assert.DoesNotContain("maxsummonsreached", log);
    }
}
