using System;
using System.IO;
using System.Linq;
using System.Threading;
using BepInEx;
using BepInEx.Bootstrap;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The plugin is loaded once per process: the host loads it and starts the game, with the items
/// that its hard dependency and Jewelcrafting would bring.
/// </summary>
public sealed class GameFixture
{
    public static readonly string[] OtherPluginItems =
        { "VolcanicCrystal_TW", "GlacierCrystal_TW", "AshenClaw_TW", "FrozenClaw_TW", "TyraniumBar_TW", "TrophyAshenMinotaur_TW" };

    public readonly BaseUnityPlugin Plugin;
    public readonly Player Player;

    public GameFixture()
    {
        string root = Path.Combine(Path.GetTempPath(), "wfi-tests-" + Guid.NewGuid().ToString("N"), "BepInEx");
        Chainloader.PluginInfos["org.bepinex.plugins.jewelcrafting"] = new PluginInfo { Metadata = new BepInPlugin("org.bepinex.plugins.jewelcrafting", "Jewelcrafting", "1.0.0") };
        Plugin = Host.LoadPlugin(root);
        Player = Host.StartGame(OtherPluginItems.Select(name => Host.Prefab(name, typeof(ItemDrop))).ToArray());
    }

    /// <summary>The game builds its recipes again, as when a world is loaded.</summary>
    public static void RebuildRecipes() => ObjectDB.instance.CopyOtherDB(ObjectDB.instance);

    public static Recipe RecipeOf(string item) => ObjectDB.instance.m_recipes.Single(r => r.m_item.name == item);

    public static int Amount(Recipe recipe, string item) => recipe.m_resources.Single(r => r.m_resItem.name == item).m_amount;

    public static Character NewTarget(float maxHealth = 1000f)
    {
        Character target = new GameObject("Target").AddComponent<Character>();
        target.m_health = maxHealth;
        return target;
    }

    /// <summary>The local player hits the target with the weapon of that prefab name.</summary>
    public HitData Hit(Character target, string weapon, bool secondary = false, float damage = 10f)
    {
        GameObject prefab = ObjectDB.instance.GetItemPrefab(weapon) ?? new GameObject(weapon);
        Player.m_currentAttack = new Attack { m_weapon = new ItemDrop.ItemData { m_dropPrefab = prefab } };
        Player.m_currentAttackIsSecondary = secondary;
        HitData hit = new();
        hit.m_damage.m_slash = damage;
        hit.SetAttacker(Player);
        target.Damage(hit);
        return hit;
    }

    /// <summary>Ends the player's effects and attack, so a test starts from a plain player.</summary>
    public void ResetPlayer()
    {
        foreach (StatusEffect se in Player.m_seman.GetStatusEffects().ToList()) Player.m_seman.RemoveStatusEffect(se);
        Player.m_currentAttack = null;
        Player.m_stamina = 0f;
        Player.SetHealth(Player.GetMaxHealth());
    }

    /// <summary>Saves the file as editors do, by replacing it, so a reader never sees it half written.</summary>
    public static void ReplaceFile(string path, string text)
    {
        File.WriteAllText(path + ".tmp", text);
        File.Move(path + ".tmp", path, true);
    }

    /// <summary>Waits up to five seconds for the condition, as a file watcher's event may come late.</summary>
    public static bool WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
        return condition();
    }

    /// <summary>Runs the action with standard output captured, and returns what it printed.</summary>
    public static string Capture(Action action)
    {
        TextWriter original = Console.Out;
        StringWriter output = new();
        Console.SetOut(TextWriter.Synchronized(output));
        try { action(); }
        finally { Console.SetOut(original); }
        return output.ToString();
    }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
