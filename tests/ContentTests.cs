/*
 * Checks that the plugin's items, recipes, build pieces, prefabs and creature reach ObjectDB,
 * ZNetScene and the tools' piece tables. It also checks that recipe costs follow the config file,
 * missing ingredients and per-session trophy swaps. All tests share the game fixture. Those that
 * edit the config file or add a prefab undo it in finally blocks and rebuild the recipes, so the
 * next test sees the shipped content.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameFixture;

[Collection("game")]
public class ContentTests(GameFixture game)
{
    private static string ConfigText(GameFixture game) => File.ReadAllText(game.Plugin.Config.ConfigFilePath);

    [Fact]
    public void ItemsReachTheGameWithTheirRecipes()
    {
        RebuildRecipes();
        Recipe axe = RecipeOf("DualAxeKrom_TW");
        Assert.Equal("YmirForge_TW", axe.m_craftingStation!.name);
        Assert.Equal(1, axe.m_minStationLevel);
        var costs = axe.m_resources.Select(r => (r.m_resItem.name, r.m_amount, r.m_amountPerLevel));
        // Each triple is the item, the amount to craft and the amount per upgrade level:
        // ReginEssence_TW costs 12 to craft and 6 more per level.
        Assert.Equal(new[] { ("ReginEssence_TW", 12, 6), ("VolcanicCrystal_TW", 20, 10), ("GlacierCrystal_TW", 20, 10), ("AshenClaw_TW", 12, 6) }, costs);
        Assert.True(ObjectDB.instance.GetItemPrefab("DualAxeKrom_TW"));
        Assert.True(ZNetScene.instance.GetPrefab("DualAxeKrom_TW"));
        Assert.Equal(10, RecipeOf("ThrowAxeNjord_TW").m_amount);
        // An upgrade-only cost asks for nothing when crafting.
        Assert.Equal((0, 12), RecipeOf("StaffStorm_TW").m_resources.Where(r => r.m_resItem.name == "ReginEssence_TW").Select(r => (r.m_amount, r.m_amountPerLevel)).Single());
    }

    [Fact]
    public void AnIngredientNoLoadedPluginHoldsIsLeftOutWithAWarning()
    {
        string log = Capture(RebuildRecipes);
        Assert.Contains("DualSpearSvigaFrekk_TW needs DemonicEssence_TW, which no loaded plugin holds", log);
        // Only the missing ingredient is dropped; the recipe keeps the one ingredient it can
        // resolve.
        Assert.Equal(new[] { "ReginEssence_TW" }, RecipeOf("DualSpearSvigaFrekk_TW").m_resources.Select(r => r.m_resItem.name));
    }

    [Fact]
    public void ARecipesConfigEntriesChangeTheRecipeTheGameBuildsNext()
    {
        RebuildRecipes();
        string path = game.Plugin.Config.ConfigFilePath;
        string text = ConfigText(game);
        Assert.Contains("[ArrowTyranium_TW]", text);
        Assert.Contains("Crafting Costs = Wood:8,TyraniumBar_TW:2,Feathers:2", text);
        try
        {
            ReplaceFile(path, text.Replace("Crafting Costs = Wood:8,TyraniumBar_TW:2,Feathers:2", "Crafting Costs = Wood:3,Flametal:1"));
            // The rebuild sits inside the wait because the edited costs reach the recipe only
            // after the file is reloaded; two resources instead of three mark the new costs.
            Assert.True(WaitFor(() =>
            {
                RebuildRecipes();
                return RecipeOf("ArrowTyranium_TW").m_resources.Length == 2;
            }));
            Recipe arrow = RecipeOf("ArrowTyranium_TW");
            Assert.Equal(3, Amount(arrow, "Wood"));
            Assert.Equal(1, Amount(arrow, "Flametal"));
        }
        finally
        {
            ReplaceFile(path, text);
            Assert.True(WaitFor(() => { RebuildRecipes(); return RecipeOf("ArrowTyranium_TW").m_resources.Length == 3; }));
        }
    }

    [Fact]
    public void BuildPiecesAreInTheirToolsTables()
    {
        PieceTable Table(string tool) => ObjectDB.instance.GetItemPrefab(tool)!.GetComponent<ItemDrop>()!.m_itemData.m_shared.m_buildPieces!;
        // Single also fails if the piece was added to the Hammer's table more than once.
        Piece forge = Table("Hammer").m_pieces.Single(p => p.name == "YmirForge_TW").GetComponent<Piece>()!;
        Assert.Equal("Warfare", forge.m_category);
        Assert.Equal("forge", forge.m_craftingStation!.name);
        Assert.Equal(new[] { ("TyraniumBar_TW", 20), ("Flametal", 20), ("BorealWood_TW", 20), ("ScorchedWood_TW", 20) },
            forge.m_resources.Select(r => (r.m_resItem.name, r.m_amount)));
        Assert.True(ZNetScene.instance.GetPrefab("YmirForge_TW"));
        // The sapling goes into the Cultivator's table and not the Hammer's, which PieceManager
        // uses only for pieces that name no tool.
        Assert.Contains(Table("Cultivator").m_pieces, p => p.name == "Sapling_FireLilly_TW");
        Assert.DoesNotContain(Table("Hammer").m_pieces, p => p.name == "Sapling_FireLilly_TW");
        string config = ConfigText(game);
        Assert.Contains("[YmirForge_TW]", config);
        // No section means no costs entry was bound for the sapling; Setup skips binding when
        // NoConfig is set or the owner has no config.
        Assert.DoesNotContain("[Sapling_FireLilly_TW]", config);
    }

    [Fact]
    public void RegisteredPrefabsAndTheCreatureAreInTheGame()
    {
        Assert.True(ZNetScene.instance.GetPrefab("vfx_BlackIce_destroyed_TW"));
        // The effect prefab is only in ZNetScene, while the imp's bite item is in both ObjectDB
        // and ZNetScene.
        Assert.False(ObjectDB.instance.GetItemPrefab("vfx_BlackIce_destroyed_TW"));
        Assert.True(ObjectDB.instance.GetItemPrefab("TWMonsterItemSummonedImp_Bite_TW"));
        Assert.True(ZNetScene.instance.GetPrefab("TWMonsterItemSummonedImp_Bite_TW"));
        Assert.True(ZNetScene.instance.GetPrefab("SummonedImp_TW").GetComponent<Character>());
        Assert.False(ObjectDB.instance.GetItemPrefab("SummonedImp_TW"));
    }

    [Fact]
    public void TrophySwapsApplyOnTheFirstSpawnOfASession()
    {
        RebuildRecipes();
        // A bare AshenCrab_TW prefab stays in the scene during the swap checks; finally removes it
        // and rebuilds, so other tests get the unswapped recipes.
        ZNetScene.instance.m_prefabs.Add(new GameObject("AshenCrab_TW"));
        try
        {
            // A new FejdStartup starts a session; the first spawn after it applies the swaps.
            new GameObject("_GameMain").AddComponent<FejdStartup>();
            game.Player.OnSpawned();
            Piece.Requirement trophy = RecipeOf("DualAxeKrom_TW").m_resources.Single(r => r.m_resItem.name == "TrophyAshenMinotaur_TW");
            Assert.Equal((1, 1), (trophy.m_amount, trophy.m_amountPerLevel));
            Assert.DoesNotContain(RecipeOf("DualAxeKrom_TW").m_resources, r => r.m_resItem.name == "AshenClaw_TW");
            Assert.Contains(RecipeOf("AxeNjord_TW").m_resources, r => r.m_resItem.name == "FrozenClaw_TW");

            // A rebuild restores AshenClaw_TW, and a second spawn in the same session does not
            // swap it again.
            RebuildRecipes();
            game.Player.OnSpawned();
            Assert.Contains(RecipeOf("DualAxeKrom_TW").m_resources, r => r.m_resItem.name == "AshenClaw_TW");

            new GameObject("_GameMain").AddComponent<FejdStartup>();
            game.Player.OnSpawned();
            Assert.Contains(RecipeOf("DualAxeKrom_TW").m_resources, r => r.m_resItem.name == "TrophyAshenMinotaur_TW");
        }
        finally
        {
            ZNetScene.instance.m_prefabs.RemoveAll(p => p.name == "AshenCrab_TW");
            RebuildRecipes();
        }
    }

    [Fact]
    public void ThrowingAxesAreBlacklistedInJewelcrafting()
    {
        // Exactly the two throwing axes, in the order the plugin blacklisted them.
        Assert.Equal(new[] { "ThrowAxeNjord_TW", "ThrowAxeSurtr_TW" }, Jewelcrafting.API.BlacklistedItems.Select(i => i.name));
    }
}
