using System;
using System.Linq;
using UnityEngine;
using WarfareFireAndIce_StatusEffects.StatusEffects;
using Xunit;

/// <summary>
/// The weapon effects, seen from the outside: the local player hits a fresh target through the
/// plugin's Character.Damage prefixes, and the test reads damage, health, stamina and speed.
/// </summary>
[Collection("game")]
public class StatusEffectTests(GameFixture game)
{
    // Effects the plugin lists no weapon for: the tests list one each, as a caller would. A static
    // constructor runs once per process, and AddToItem may be called only once per name.
    static StatusEffectTests()
    {
        Bludgeoner.AddToItem("TestMace_Bludgeoner", 1);
        Skullcracker.AddToItem("TestMace_Skullcracker", 1);
        HacknSlash.AddToItem("TestSword_HacknSlash", 1);
        Ghost.AddToItem("TestDagger_Ghost", 2);
        Protector.AddToItem("TestShield_Protector");
        Shatter.AddToItem("TestHammer_Shatter", 2);
        Vampirism.AddToItem("TestSword_Vampirism", 10);
    }

    /// <summary>Counts the copies made of the prefab it sits on: each copy wakes.</summary>
    private class CopyCounter : MonoBehaviour
    {
        public static int Count;
        private void Awake() => Count++;
    }

    private static float Lost(Character target, Action action)
    {
        float before = target.GetHealth();
        action();
        return before - target.GetHealth();
    }

    /// <summary>A hit of 10 damage of that type with no attacker: what the target takes.</summary>
    private static float PlainHit(Character target, string type)
    {
        HitData hit = new();
        if (type == "slash") hit.m_damage.m_slash = 10f;
        else if (type == "blunt") hit.m_damage.m_blunt = 10f;
        else hit.m_damage.m_pierce = 10f;
        return Lost(target, () => target.Damage(hit));
    }

    /// <summary>Lets time pass on the target in quarter seconds; returns the health it lost.</summary>
    private static float Tick(Character target, float seconds) => Lost(target, () =>
    {
        for (int i = 0; i < (int)Math.Round(seconds * 4); i++) target.m_seman.Update(0.25f);
    });

    private float Speed()
    {
        float speed = 5f;
        game.Player.m_seman.ModifySpeed(5f, ref speed);
        return speed;
    }

    [Fact]
    public void BashStaggersAboutItsChanceOfPrimaryHitsAndNeverOnSecondaryHits()
    {
        GameObject vfx = ZNetScene.instance.GetPrefab("bash_effect_firenice_TW")!;
        if (!vfx.GetComponent<CopyCounter>()) vfx.AddComponent<CopyCounter>();
        Character target = GameFixture.NewTarget();
        int copies = CopyCounter.Count;

        // 8% of 40000 is 3200 (sd 54); 9%, one in a hundred more, would be 3600.
        for (int i = 0; i < 40000; i++) game.Hit(target, "SledgeNjord_TW");
        Assert.InRange(target.m_staggerCount, 3020, 3380);
        Assert.Equal(target.m_staggerCount, CopyCounter.Count - copies);

        Character other = GameFixture.NewTarget();
        for (int i = 0; i < 1000; i++) game.Hit(other, "SledgeNjord_TW", secondary: true);
        Assert.Equal(0, other.m_staggerCount);
    }

    [Fact]
    public void ExecutionerRaisesDamageOnlyAtOrBelowAQuarterOfHealth()
    {
        Character target = GameFixture.NewTarget(1000f);
        target.SetHealth(250f);
        float lost = Lost(target, () => Assert.Equal(12f, game.Hit(target, "ClaymoreNjord_TW").GetTotalDamage(), 0.001f));
        Assert.Equal(12f, lost, 0.001f);

        target.SetHealth(251f);
        Assert.Equal(10f, Lost(target, () => game.Hit(target, "ClaymoreNjord_TW")), 0.001f);
    }

    [Theory]
    [InlineData("DualHammerRageHatred_TW", 20, 350f)] // Adrenaline
    [InlineData("DualHammerStormstrike_TW", 1, 400f)] // AdrenalineLightning
    public void AdrenalineGivesStaminaOnEveryFifthHit(string weapon, int level, float divisor)
    {
        game.ResetPlayer();
        Character target = GameFixture.NewTarget();
        float gain = game.Player.GetMaxStamina() * level / divisor;

        for (int i = 0; i < 4; i++) game.Hit(target, weapon);
        Assert.Equal(0f, game.Player.m_stamina);
        game.Hit(target, weapon);
        Assert.Equal(gain, game.Player.m_stamina, 0.001f);

        // The fifth hit ended the counter: the next four give nothing, the one after gives again.
        for (int i = 0; i < 4; i++) game.Hit(target, weapon);
        Assert.Equal(gain, game.Player.m_stamina, 0.001f);
        game.Hit(target, weapon);
        Assert.Equal(2 * gain, game.Player.m_stamina, 0.001f);
    }

    [Fact]
    public void AdrenalineEffectsShowTheIconTheirCallerGave()
    {
        Sprite icon = Sprite.Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), Vector2.zero);
        Adrenaline.UseIcon(icon);
        AdrenalineLightning.UseIcon(icon);
        // The effects are made anew when the database is built again, after the icons are given.
        ObjectDB.instance.m_StatusEffects.RemoveAll(se => se.name.StartsWith("WarfareFireAndIce_Adrenaline"));
        GameFixture.RebuildRecipes();
        game.ResetPlayer();
        Character target = GameFixture.NewTarget();
        game.Hit(target, "DualHammerRageHatred_TW");
        game.Hit(target, "DualHammerStormstrike_TW");
        Assert.Equal(new[] { icon, icon }, game.Player.m_seman.GetStatusEffects().Select(se => se.m_icon));
        game.ResetPlayer();
    }

    [Theory]
    [InlineData("FistSilver_TW", 1)] // Bleeding
    [InlineData("LanceNjord_TW", 3)] // Impale
    public void FourthHitStartsPierceDamageForFourSeconds(string weapon, int level)
    {
        Character target = GameFixture.NewTarget(1000f);
        target.m_damageModifiers.m_pierce = HitData.DamageModifier.Resistant; // halves pierce only
        float perSecond = 1000f * level * 0.00125f * 0.5f;

        for (int i = 0; i < 3; i++) game.Hit(target, weapon);
        Assert.Equal(0f, Tick(target, 1f));

        game.Hit(target, weapon);
        Assert.Equal(perSecond, Tick(target, 1f), 0.001f);
        Assert.Equal(3 * perSecond, Tick(target, 5f), 0.001f);
    }

    [Theory]
    [InlineData("DualSwordSkadi_TW", 6, 0.00075f, "pierce")] // BleedingSecondaryAttack
    [InlineData("FistSurtr_TW", 3, 0.00125f, "fire")] // BurningSecondaryAttack
    public void SecondaryHitStartsDamageOverTimeAndPrimaryHitDoesNot(string weapon, int level, float factor, string type)
    {
        Character primary = GameFixture.NewTarget(1000f);
        game.Hit(primary, weapon);
        Assert.Equal(0f, Tick(primary, 3f));

        Character target = GameFixture.NewTarget(1000f);
        // Resistant to the effect's damage type only, so the type shows in the damage taken.
        if (type == "fire") target.m_damageModifiers.m_fire = HitData.DamageModifier.Resistant;
        else target.m_damageModifiers.m_pierce = HitData.DamageModifier.Resistant;
        game.Hit(target, weapon, secondary: true);
        Assert.Equal(1000f * level * factor * 0.5f, Tick(target, 1f), 0.001f);
    }

    /// <summary>
    /// Hits before the counted one leave the target as it was; the counted one makes plain hits of
    /// the type do 1.5 times the damage, for the effect's time. Effects that cut their time to
    /// 0.1 s once read are given 0.1 s.
    /// </summary>
    [Theory]
    [InlineData("BastardSurtr_TW", 4, "slash", 0.1f)] // Decapitator4
    [InlineData("ThrowAxeSurtr_TW", 5, "slash", 0.1f)] // Decapitator5
    [InlineData("BattlehammerNjord_TW", 5, "blunt", 0.1f)] // Smasher
    [InlineData("FistNjord_TW", 6, "blunt", 1f)] // SmashnBash
    [InlineData("WarpikeNjord_TW", 5, "pierce", 0.1f)] // Juggernaut
    [InlineData("GreatbowNjord_TW", 5, "pierce", 0.1f)] // Pierced
    [InlineData("TestMace_Bludgeoner", 5, "blunt", 3f)] // Bludgeoner
    [InlineData("TestMace_Skullcracker", 5, "blunt", 3f)] // Skullcracker
    [InlineData("TestSword_HacknSlash", 6, "slash", 1f)] // HacknSlash
    public void CountedHitMakesTheTargetWeakForAWhile(string weapon, int hits, string type, float seconds)
    {
        Character target = GameFixture.NewTarget();
        for (int i = 1; i < hits; i++) game.Hit(target, weapon);
        Assert.Equal(10f, PlainHit(target, type), 0.001f);

        game.Hit(target, weapon);
        Assert.Equal(15f, PlainHit(target, type), 0.001f);
        target.m_seman.Update(seconds - 0.1f);
        Assert.Equal(15f, PlainHit(target, type), 0.001f);
        target.m_seman.Update(0.2f);
        Assert.Equal(10f, PlainHit(target, type), 0.001f);
    }

    [Fact]
    public void SmashnBashLosesItsCountAfterAPauseOfOverASecond()
    {
        Character target = GameFixture.NewTarget();
        for (int i = 0; i < 6; i++)
        {
            if (i > 0) target.m_seman.Update(1.1f);
            game.Hit(target, "FistNjord_TW");
        }
        Assert.Equal(10f, PlainHit(target, "blunt"), 0.001f);
    }

    [Fact]
    public void HasteSpeedsThePlayerUpOnTheSixthHitForSixSeconds()
    {
        game.ResetPlayer();
        Character target = GameFixture.NewTarget();
        for (int i = 0; i < 5; i++) game.Hit(target, "KnifeNjord_TW");
        Assert.Equal(5f, Speed(), 0.001f);

        game.Hit(target, "KnifeNjord_TW");
        Assert.Equal(7f, Speed(), 0.001f);
        game.Player.m_seman.Update(5.9f);
        Assert.Equal(7f, Speed(), 0.001f);
        game.Player.m_seman.Update(0.2f);
        Assert.Equal(5f, Speed(), 0.001f);
    }

    [Fact]
    public void GhostSpeedGrowsWithEachHitUpToThree()
    {
        game.ResetPlayer();
        Character target = GameFixture.NewTarget();
        float[] expected = { 5.5f, 6f, 6.5f, 6.5f }; // 5 × (1 + 0.05 × 2 × hits), hits at most 3
        foreach (float speed in expected)
        {
            game.Hit(target, "TestDagger_Ghost");
            Assert.Equal(speed, Speed(), 0.001f);
        }
        game.Player.m_seman.Update(3.1f);
        Assert.Equal(5f, Speed(), 0.001f);
    }

    [Fact]
    public void ProtectorRaisesTheNextBlockOnceAfterTheFourthHit()
    {
        game.ResetPlayer();
        Character target = GameFixture.NewTarget();
        ItemDrop.ItemData shield = new();
        for (int i = 0; i < 3; i++) game.Hit(target, "TestShield_Protector");
        Assert.Equal(0f, shield.GetBlockPower(1f));

        game.Hit(target, "TestShield_Protector");
        // A dedicated server, or the menu before a player exists, has no local player.
        Player.m_localPlayer = null;
        try { Assert.Equal(0f, shield.GetBlockPower(1f)); }
        finally { Player.m_localPlayer = game.Player; }
        Assert.True(shield.GetBlockPower(1f) >= 1e9f);
        Assert.Equal(0f, shield.GetBlockPower(1f));
    }

    [Fact]
    public void ShatterRaisesLaterDamageByTheSumOfTheHitsLevels()
    {
        Character target = GameFixture.NewTarget();
        game.Hit(target, "TestHammer_Shatter");
        game.Hit(target, "TestHammer_Shatter");
        Assert.Equal(12f, PlainHit(target, "slash"), 0.001f); // 1 + 0.05 × (2 + 2)
        game.Hit(target, "TestHammer_Shatter");
        Assert.Equal(13f, PlainHit(target, "blunt"), 0.001f);

        target.m_seman.Update(6.1f);
        Assert.Equal(10f, PlainHit(target, "slash"), 0.001f);
    }

    [Fact]
    public void VampirismHealsThePlayerOnTheFifthHit()
    {
        game.ResetPlayer();
        game.Player.SetHealth(50f);
        Character target = GameFixture.NewTarget();
        for (int i = 0; i < 4; i++) game.Hit(target, "TestSword_Vampirism");
        Assert.Equal(50f, game.Player.GetHealth());

        game.Hit(target, "TestSword_Vampirism");
        Assert.Equal(50f + game.Player.GetMaxHealth() * 0.10f, game.Player.GetHealth(), 0.001f);
    }

    [Fact]
    public void HitsByAnotherAttackerOrWithAnUnlistedWeaponAddNoEffect()
    {
        string[] listed =
        {
            "SledgeNjord_TW", "ClaymoreNjord_TW", "DualHammerRageHatred_TW", "DualHammerStormstrike_TW", "FistSilver_TW",
            "DualSwordSkadi_TW", "FistSurtr_TW", "BastardSurtr_TW", "ThrowAxeSurtr_TW", "KnifeNjord_TW",
            "BattlehammerNjord_TW", "FistNjord_TW", "WarpikeNjord_TW", "GreatbowNjord_TW", "LanceNjord_TW",
            "TestMace_Bludgeoner", "TestMace_Skullcracker", "TestSword_HacknSlash", "TestDagger_Ghost",
            "TestShield_Protector", "TestHammer_Shatter", "TestSword_Vampirism",
        };
        game.ResetPlayer();
        game.Player.SetHealth(50f);
        Character target = GameFixture.NewTarget(100000f);
        target.SetHealth(20000f); // low enough for Executioner
        Character other = GameFixture.NewTarget();

        foreach (string weapon in listed)
        foreach (bool secondary in new[] { false, true })
        {
            // The player's current attack is a listed weapon, but someone else lands the hits.
            game.Player.m_currentAttack = new Attack { m_weapon = new ItemDrop.ItemData { m_dropPrefab = new GameObject(weapon) } };
            game.Player.m_currentAttackIsSecondary = secondary;
            for (int i = 0; i < 6; i++)
            {
                HitData hit = new();
                hit.m_damage.m_slash = 10f;
                hit.SetAttacker(other);
                Assert.Equal(10f, Lost(target, () => target.Damage(hit)), 0.001f);
            }
        }
        for (int i = 0; i < 6; i++)
        {
            game.Hit(target, "TestUnlistedWeapon_TW");
            game.Hit(target, "TestUnlistedWeapon_TW", secondary: true);
        }

        Assert.Empty(target.m_seman.GetStatusEffects());
        Assert.Empty(game.Player.m_seman.GetStatusEffects());
        Assert.Equal(0, target.m_staggerCount);
        Assert.Equal(0f, game.Player.m_stamina);
        Assert.Equal(50f, game.Player.GetHealth());
        Assert.Equal(0f, Tick(target, 3f));
    }
}
