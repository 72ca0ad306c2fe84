/*
 * Registers a content pack through BepInEx. Awake binds a server-synced lock setting and loads the
 * "warfarefireandice" asset bundle. It then registers the bundle's world objects, items with
 * recipes, build pieces, status-effect links and a summonable creature, applies the assembly's
 * Harmony patches and starts watching the config file. Recipes, stations, status effects and the
 * attack-speed tables all refer to prefabs by name string, so those names must agree. The nested
 * patches keep listed mine rocks in the world once emptied and refill them on load after 36 game
 * hours, blank a six-instruction run in two rock hit methods, reword the max-summons message, and
 * scale attack animation speed for registered weapons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using BepInEx;
using ServerSync;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using ItemManager;
using UnityEngine;
using PieceManager;
using System.Linq;
using LocalizationManager;
using StatusEffects = WarfareFireAndIce_StatusEffects.StatusEffects;
using Jewelcrafting;
using JetBrains.Annotations;
using AzuExtendedPlayerInventory;

namespace WarfareFireAndIce
{

/// <summary>
/// Soft dependencies only affect load order: when the inventory-extension or Jewelcrafting plugin
/// is present, BepInEx loads it before this one, and when it is absent this plugin still loads. The
/// hard dependency below is stricter, because BepInEx skips this plugin entirely if that plugin is
/// missing. AddThrowingAxe checks Jewelcrafting's IsLoaded before calling into it, which matches
/// that plugin's soft status.
/// </summary>
[BepInDependency("Azumatt.AzuExtendedPlayerInventory", BepInDependency.DependencyFlags.SoftDependency)]
[BepInDependency("org.bepinex.plugins.jewelcrafting", BepInDependency.DependencyFlags.SoftDependency)]
[BepInPlugin(ModGUID, ModName, ModVersion)]
[BepInDependency("Tellarix.Warfare", BepInDependency.DependencyFlags.HardDependency)] // Ensures correct loading order
public class WarfareFireAndIcePlugin : BaseUnityPlugin
{
    internal const string ModName = "WarfareFireAndIce";
    internal const string ModVersion = "1.1.4";
    internal const string Author = "Tellarix";
    /// <summary>
    /// Built from author and mod name at compile time. The same string identifies the plugin to
    /// BepInEx, names the Harmony instance and the ConfigSync channel, and forms the config file
    /// name, so changing it changes all four at once.
    /// </summary>
    private const string ModGUID = $"{Author}.{ModName}";
    /// <summary>
    /// Must match the file name BepInEx gives Config, which is the GUID plus ".cfg", because the
    /// watcher filters on exactly this name. With a mismatch, edits to the real file would never
    /// trigger a reload.
    /// </summary>
    private static string ConfigFileName = $"{ModGUID}.cfg";
    /// <summary>
    /// Full path used only by ReadConfigValues to confirm the file exists before reloading. It is
    /// built from BepInEx's config folder, the same folder SetupWatcher watches.
    /// </summary>
    private static string ConfigFileFullPath = BepInEx.Paths.ConfigPath + Path.DirectorySeparatorChar + ConfigFileName;
    internal static string ConnectionError = "";
    
    /// <summary>
    /// Awake adds the Surtr throwing-axe projectile to projectilePrefabsSurtr and the Njord one to
    /// projectilePrefabsNjord.
    /// </summary>
    internal static List<GameObject> projectilePrefabsSurtr = new List<GameObject>();
    internal static List<GameObject> projectilePrefabsY = new List<GameObject>();
    internal static List<GameObject> projectilePrefabsNjord = new List<GameObject>();

    public static CraftingStation FletcherStation;
    public Texture2D tex;
    private Sprite mySprite;
    private SpriteRenderer sr;
    /// <summary>
    /// Named after ModName, so log lines from this plugin carry that source. ReadConfigValues
    /// writes its debug line and its two error lines here.
    /// </summary>
    public static readonly ManualLogSource WarfareFireAndIceLogger =
        BepInEx.Logging.Logger.CreateLogSource(ModName);

    /// <summary>
    /// ServerSync channel keyed by the GUID. With ModRequired set and MinimumRequiredVersion equal
    /// to CurrentVersion, ServerSync expects both ends of a connection to run this mod at this
    /// version or later. Entries added through the config helper are synchronized through this
    /// object.
    /// </summary>
    private static readonly ConfigSync ConfigSync = new(ModGUID)
        { DisplayName = ModName, CurrentVersion = ModVersion, MinimumRequiredVersion = ModVersion, ModRequired = true };

    /// <summary>
    /// Value type of the lock setting. The explicit numbers make On convert to 1 and Off to 0, so a
    /// numeric reading of the locking entry tells the two apart.
    /// </summary>
    public enum Toggle
    {
        On = 1,
        Off = 0
    }
    /// <summary>
    /// Harmony instance named by the GUID. PatchAll at the end of Awake registers every patch class
    /// below under this id.
    /// </summary>
    private readonly Harmony _harmony = new(ModGUID);
    private bool isAPILoaded = AzuExtendedPlayerInventory.API.IsLoaded(); 

    /// <summary>
    /// The order of steps is deliberate. Localization loads first, and the lock entry is bound
    /// before anything else uses ConfigSync. The asset bundle is registered once and its handle
    /// reused, and AttackSpeedSystem tables are filled while weapons are created. Patching and the
    /// file watcher start only after all content exists. Nothing in this class removes or
    /// re-registers content after Awake returns.
    /// </summary>
    public void Awake()
    {
        // Loads this plugin's translations through LocalizationManager before any content is
        // registered. The Tameable patch later localizes the key $staffimp_maxsummon and depends
        // on a translation for it being available.
        Localizer.Load();
        // Goes through the config helper, so the stored description gains the " [Synced with
        // Server]" suffix and the entry is already added to ConfigSync as a synchronized value.
        // The default is On.
        _serverConfigLocked = config("1 - General", "Lock Configuration", Toggle.On, "If on, the configuration is locked and can be changed by server admins only.");
        // Additionally makes that entry ServerSync's lock switch; the helper on its own only made
        // it a synced value.
        ConfigSync.AddLockingConfigEntry(_serverConfigLocked);
        
        /* Custom Sprites */
        Sprite hackLoad = Util.Functions.loadSprite("HacknSlash.png");
        Sprite bleedLoad = Util.Functions.loadSprite("BleedIcon.png");
        // hasteLoad is handed to the Haste status effect as its icon further down. The sprites are
        // read by file name through Util.Functions.loadSprite.
        Sprite hasteLoad = Util.Functions.loadSprite("GhostIcon.png");
        
        /* Item Prefabs */
        var assetBundle = ItemManager.PrefabManager.RegisterAssetBundle("warfarefireandice");
        // World objects such as rocks, ore, trees, logs, stumps and pickables are registered by
        // name only, with no item wrapper or recipe. The ore and ice names in this block also
        // appear in MineRocksWarfareRespawn.PREFABS, and that list is what gives those particular
        // rocks the respawn behaviour.
        var RockSpawn_Ashlands_fractured1 = PrefabManager.RegisterPrefab(assetBundle, "MineRock_VolcanicFragment_TW");
        var RockSpawn_DeepNorth_fractured1 = PrefabManager.RegisterPrefab(assetBundle, "MineRock_GlacierFragment_TW");
        var TyraniaOre = PrefabManager.RegisterPrefab(assetBundle, "MineRock_Tyranium_TW");
        var DragonTothCrystal = PrefabManager.RegisterPrefab(assetBundle, "Stalag_DeepNorth_TW");
        var MeteoriteIce = PrefabManager.RegisterPrefab(assetBundle, "BlackIce_DeepNorth_TW");
        var brokenMeteoriteIce = PrefabManager.RegisterPrefab(assetBundle, "vfx_BlackIce_destroyed_TW");
        var AshenTree = PrefabManager.RegisterPrefab(assetBundle, "AshenTree_TW");
        var AshenTreeLog = PrefabManager.RegisterPrefab(assetBundle, "AshenTreeLog_TW");
        var AshenTreeLogHalf = PrefabManager.RegisterPrefab(assetBundle, "AshenTreeLog_half_TW");
        var AshenTreeStump = PrefabManager.RegisterPrefab(assetBundle, "AshenTreeStub_TW");
        var AshenTreeCut = PrefabManager.RegisterPrefab(assetBundle, "VFX_AshenTreeCut_TW");
        var BorealBush1 = PrefabManager.RegisterPrefab(assetBundle, "BorealBush1_TW");
            // Hands the prefab's GameObject to MaterialReplacer for the vegetation shader type.
            // Prefabs in this block without such a call keep the materials they were built with.
            MaterialReplacer.RegisterGameObjectForShaderSwap(BorealBush1.gameObject, MaterialReplacer.ShaderType.VegetationShader);
        var BorealBush2 = PrefabManager.RegisterPrefab(assetBundle, "BorealBush2_TW");
        var BorealBush3 = PrefabManager.RegisterPrefab(assetBundle, "BorealBush3_TW");
            MaterialReplacer.RegisterGameObjectForShaderSwap(BorealBush3.gameObject, MaterialReplacer.ShaderType.VegetationShader);
        var BorealPineTree = PrefabManager.RegisterPrefab(assetBundle, "BorealPineTree_TW");
            MaterialReplacer.RegisterGameObjectForShaderSwap(BorealPineTree.gameObject, MaterialReplacer.ShaderType.VegetationShader);
        var BorealPineTreeNormal = PrefabManager.RegisterPrefab(assetBundle, "BorealPineTreeNormal_TW");
            MaterialReplacer.RegisterGameObjectForShaderSwap(BorealPineTreeNormal.gameObject, MaterialReplacer.ShaderType.VegetationShader);
        var BorealPineTreeDead = PrefabManager.RegisterPrefab(assetBundle, "DeadBorealPineTree_TW");
            MaterialReplacer.RegisterGameObjectForShaderSwap(BorealPineTreeDead.gameObject, MaterialReplacer.ShaderType.VegetationShader);
        var BorealPineTreeLog = PrefabManager.RegisterPrefab(assetBundle, "BorealPineTreeLog_TW");
        var BorealPineTreeLogHalf = PrefabManager.RegisterPrefab(assetBundle, "BorealPineTreeLogHalf_TW");
        var BorealPineTreeNormalLog = PrefabManager.RegisterPrefab(assetBundle, "BorealPineTreeNormalLog_TW");
        var BorealPineTreeNormalLogHalf = PrefabManager.RegisterPrefab(assetBundle, "BorealPineTreeNormalLogHalf_TW");
        var BorealPineTreeStump = PrefabManager.RegisterPrefab(assetBundle, "BorealPineTreeStump_TW");
        var BorealTreeLog = PrefabManager.RegisterPrefab(assetBundle, "BorealTreeLog_TW");
        var BorealTreeLogHalf = PrefabManager.RegisterPrefab(assetBundle, "BorealTreeLogHalf_TW");
        var BorealTreeNormalLog = PrefabManager.RegisterPrefab(assetBundle, "BorealTreeNormalLog_TW");
        var BorealTreeNormalLogHalf = PrefabManager.RegisterPrefab(assetBundle, "BorealTreeNormalLogHalf_TW");
        var BorealTreeStump = PrefabManager.RegisterPrefab(assetBundle, "BorealTreeStump_TW");
        var BurnedTree = PrefabManager.RegisterPrefab(assetBundle, "BurnedTree_TW");
        var BorealTree = PrefabManager.RegisterPrefab(assetBundle, "BorealTree_TW");
            MaterialReplacer.RegisterGameObjectForShaderSwap(BorealTree.gameObject, MaterialReplacer.ShaderType.VegetationShader);
        var BorealBurnedTree = PrefabManager.RegisterPrefab(assetBundle, "DeadBurnedTree_TW");
        var BorealDeadTree = PrefabManager.RegisterPrefab(assetBundle, "DeadBorealTree_TW");
            MaterialReplacer.RegisterGameObjectForShaderSwap(BorealDeadTree.gameObject, MaterialReplacer.ShaderType.VegetationShader);
        var ScorchedBranches = PrefabManager.RegisterPrefab(assetBundle, "Pickable_BranchScorched_TW");
        var BorealBranches = PrefabManager.RegisterPrefab(assetBundle, "Pickable_BranchBoreal_TW");
        var GhostsaberDN = PrefabManager.RegisterPrefab(assetBundle, "GswordDN_TW");
        var GhostsaberAL = PrefabManager.RegisterPrefab(assetBundle, "GswordAL_TW");
        var GhostsaberDNDestroyed = PrefabManager.RegisterPrefab(assetBundle, "GswordDN_destruction_TW");
        var GhostsaberALDestroyed = PrefabManager.RegisterPrefab(assetBundle, "GswordAL_destruction_TW");
        var SwordbrokenDestruct = PrefabManager.RegisterPrefab(assetBundle, "vfx_GswordDN_destroyed_TW");
        var SwordbrokenDestructAL = PrefabManager.RegisterPrefab(assetBundle, "vfx_GswordAL_destroyed_TW");
        var AshenRock = PrefabManager.RegisterPrefab(assetBundle, "Rock_Ashlands_TW");
        var AshenRockFrac = PrefabManager.RegisterPrefab(assetBundle, "Rock_Ashlands_frac_TW");
        var AshenRockPillar = PrefabManager.RegisterPrefab(assetBundle, "RockPillar_Ashlands_TW");
        var AshenRockPillarFrac = PrefabManager.RegisterPrefab(assetBundle, "RockPillar_frac_Ashlands_TW");
        var DeepNorthRockChunk = PrefabManager.RegisterPrefab(assetBundle, "RockChunk_DeepNorth_TW");
        var DeepNorthRockChunkFrac = PrefabManager.RegisterPrefab(assetBundle, "RockChunk_frac_DeepNorth_TW");
        var DeepNorthRock = PrefabManager.RegisterPrefab(assetBundle, "Rock_DeepNorth_TW");
        var DeepNorthRockFrac = PrefabManager.RegisterPrefab(assetBundle, "Rock_DeepNorth_frac_TW");
        var DeepNorthBoulder = PrefabManager.RegisterPrefab(assetBundle, "Boulder_DeepNorth_TW");
        var DeepNorthBoulderFrac = PrefabManager.RegisterPrefab(assetBundle, "Boulder_frac_DeepNorth_TW");
        var AshenBoulder = PrefabManager.RegisterPrefab(assetBundle, "Boulder_Ashlands_TW");
        var AshenBoulderFrac = PrefabManager.RegisterPrefab(assetBundle, "Boulder_frac_Ashlands_TW");
        var AshenRockChunk = PrefabManager.RegisterPrefab(assetBundle, "RockChunk_Ashlands_TW");
        var AshenRockChunkFrac = PrefabManager.RegisterPrefab(assetBundle, "RockChunk_frac_Ashlands_TW");
        var AshenSmallRock = PrefabManager.RegisterPrefab(assetBundle, "SmallRock_Ashlands_TW");
        var deepNorthRockpillar = PrefabManager.RegisterPrefab(assetBundle, "RockPillar_DeepNorth_TW");
        var DeepNorthrockpillarfrac = PrefabManager.RegisterPrefab(assetBundle, "RockPillar_frac_DeepNorth_TW");
        // Unlike RegisterPrefab, Item wraps an inventory item. These gatherables get no Crafting
        // or RequiredItems, so no recipe is created for them here. Most are paired with a
        // Pickable_ prefab registered right beside them, for example TundraBerry_TW with
        // Pickable_TundraBerryBush_TW.
        var TundraBerry = new Item(assetBundle, "TundraBerry_TW");
        var FireLilly = new Item(assetBundle, "FireLilly_TW");
        var TundraBerryPickable = PrefabManager.RegisterPrefab(assetBundle, "Pickable_TundraBerryBush_TW");
        var FireLillyPickable = PrefabManager.RegisterPrefab(assetBundle, "Pickable_FireLilly_TW");
        var MushroomWintercap = new Item(assetBundle, "MushroomWintercap_TW");
        var MushroomWintercapPickable = PrefabManager.RegisterPrefab(assetBundle, "Pickable_Mushroom_Wintercap_TW");
        var MushroomFlamecap = new Item(assetBundle, "MushroomFlamecap_TW");
        var MushroomFlamecapPickable = PrefabManager.RegisterPrefab(assetBundle, "Pickable_Mushroom_Flamecap_TW");
        var AshenRoot = new Item(assetBundle, "AshenRoot_TW");
        var AshenRootPickable = PrefabManager.RegisterPrefab(assetBundle, "Pickable_AshenRoot_TW");
        var PrimalLeak = new Item(assetBundle, "PrimalLeak_TW");
        var PrimalLeakPickable = PrefabManager.RegisterPrefab(assetBundle, "Pickable_PrimalLeak_TW");
        // The two cones are the planting costs of BorealTree_Sapling_TW and
        // BorealPineTree_Sapling_TW further down, one cone per sapling.
        var BorealPineTreeCone = new Item(assetBundle, "BorealPineTreeCone_TW");
        var BorealTreeCone = new Item(assetBundle, "BorealTreeCone_TW");
        
        /* Effects Prefabs */
        var AdrenalineEffect = PrefabManager.RegisterPrefab(assetBundle, "adrenaline_effect_firenice_TW");
        // Effect prefabs registered so the UseVFX calls that follow can attach them. Several are
        // shared: AdrenalineEffect serves Haste and Adrenaline, BleedEffect serves three
        // bleed-type effects, and SparkEffect serves seven.
        var LightningEffect = PrefabManager.RegisterPrefab(assetBundle, "adrenalinelightning_effect_firenice_TW");
        var HasteEffect = PrefabManager.RegisterPrefab(assetBundle, "haste_effect_firenice_TW");
        var VampirismEffect = PrefabManager.RegisterPrefab(assetBundle, "vampirism_effect_firenice_TW");
        var BashEffect = PrefabManager.RegisterPrefab(assetBundle, "bash_effect_firenice_TW");
        var BleedEffect = PrefabManager.RegisterPrefab(assetBundle, "bleed_effect_firenice_TW");
        var BurningEffect = PrefabManager.RegisterPrefab(assetBundle, "burning_effect_firenice_TW");
        var SparkEffect = PrefabManager.RegisterPrefab(assetBundle, "vfx_HitSparks_firenice_TW");
        
        /* Status Effects Setup */
        StatusEffects.BurningSecondaryAttack.UseVFX(BurningEffect);
        // Status effects are linked to weapons by prefab-name string, so each name here must equal
        // the name passed to new Item for that weapon further down in Awake, for example
        // FistSurtr_TW in the knuckle block.
        StatusEffects.BurningSecondaryAttack.AddToItem("FistSurtr_TW", 3);
        StatusEffects.BleedingSecondaryAttack.AddToItem("DualSwordSkadi_TW", 6);
        StatusEffects.BleedingSecondaryAttack.AddToItem("FistChitin_TW", 2);
        StatusEffects.BleedingSecondaryAttack.UseVFX(BleedEffect);
        StatusEffects.Haste.UseVFX(AdrenalineEffect);
        // Haste is added with no number, so AddToItem's own default for its optional parameters
        // applies to both knives.
        StatusEffects.Haste.AddToItem("KnifeNjord_TW");
        StatusEffects.Haste.AddToItem("KnifeSurtr_TW");
        StatusEffects.Haste.UseIcon(hasteLoad);
        StatusEffects.Adrenaline.UseVFX(AdrenalineEffect);
        // The level requirement is passed by name, leaving the other optional parameters at their
        // defaults. Executioner uses the same form below, with 20 for the two claymores and 25 for
        // three other weapons.
        StatusEffects.Adrenaline.AddToItem("DualHammerRageHatred_TW", minimumItemLevel: 20);
        StatusEffects.AdrenalineLightning.UseVFX(LightningEffect);
        StatusEffects.AdrenalineLightning.AddToItem("DualHammerStormstrike_TW", 1);
        StatusEffects.Smasher.AddToItem("BattlehammerNjord_TW", 100);
        StatusEffects.Smasher.AddToItem("BattlehammerSurtr_TW", 100);
        StatusEffects.Smasher.UseVFX(SparkEffect);
        StatusEffects.SmashnBash.AddToItem("FistNjord_TW", 100);
        StatusEffects.SmashnBash.UseVFX(SparkEffect);
        StatusEffects.Bleeding.AddToItem("FistSilver_TW", 1);
        StatusEffects.Bleeding.UseVFX(BleedEffect);
        StatusEffects.Juggernaut.UseVFX(SparkEffect);
        StatusEffects.Juggernaut.AddToItem("WarpikeNjord_TW", 100);
        StatusEffects.Juggernaut.AddToItem("WarpikeSurtr_TW", 100);
        StatusEffects.Juggernaut.AddToItem("DualSpearSvigaFrekk_TW", 100);
        // Decapitator4 goes to five melee weapons (two bastard swords, two battleaxes, the dual
        // axe) and Decapitator5 to the two throwing axes. Both share SparkEffect.
        StatusEffects.Decapitator4.UseVFX(SparkEffect);
        StatusEffects.Decapitator5.UseVFX(SparkEffect);
        StatusEffects.Decapitator4.AddToItem("BastardSurtr_TW", 100);
        StatusEffects.Decapitator4.AddToItem("BastardNjord_TW", 100);
        StatusEffects.Decapitator4.AddToItem("BattleaxeSurtr_TW", 100);
        StatusEffects.Decapitator4.AddToItem("BattleaxeNjord_TW", 100);
        StatusEffects.Decapitator4.AddToItem("DualAxeKrom_TW", 100);
        StatusEffects.Decapitator5.AddToItem("ThrowAxeSurtr_TW", 100);
        StatusEffects.Decapitator5.AddToItem("ThrowAxeNjord_TW", 100);
        StatusEffects.Executioner.UseVFX(SparkEffect);
        StatusEffects.Executioner.AddToItem("ClaymoreNjord_TW", minimumItemLevel: 20);
        StatusEffects.Executioner.AddToItem("ClaymoreSurtr_TW", minimumItemLevel: 20);
        StatusEffects.Executioner.AddToItem("BattleaxeDragon_TW", minimumItemLevel: 25);
        StatusEffects.Executioner.AddToItem("VolcanicBlade_TW", minimumItemLevel: 25);
        StatusEffects.Executioner.AddToItem("GlacierBlade_TW", minimumItemLevel: 25);
        StatusEffects.Impale.UseVFX(BleedEffect);
        StatusEffects.Impale.AddToItem("LanceNjord_TW", 3);
        StatusEffects.Impale.AddToItem("LanceSurtr_TW", 3);
        StatusEffects.Impale.AddToItem("ClaymoreJotunn_TW", 4);
        StatusEffects.Pierced.UseVFX(SparkEffect);
        StatusEffects.Pierced.AddToItem("GreatbowNjord_TW", 100);
        StatusEffects.Pierced.AddToItem("GreatbowSurtr_TW", 100);
        StatusEffects.Bash.UseVFX(BashEffect);
        StatusEffects.Bash.AddToItem("SledgeNjord_TW", 8);
        StatusEffects.Bash.AddToItem("SledgeSurtr_TW", 8);
        
        /* Craft Resources */
        var BorealWood = new Item(assetBundle, "BorealWood_TW");
        // Base woods and stones with no recipe of their own. They feed most recipes below; for
        // example, ScorchedWood_TW and BorealWood_TW appear in nearly every Surtr-side and
        // Njord-side weapon cost respectively.
        var BorealPineWood = new Item(assetBundle, "BorealPineWood_TW");
        var ScorchedWood = new Item(assetBundle, "ScorchedWood_TW");
        var GlacierStone = new Item(assetBundle, "GlacierStone_TW");
        var VolcanicStone  = new Item(assetBundle, "VolcanicStone_TW");
        // Pickable forms of the two stones, registered by name like the plants above.
        var VolcanicStonePickable = PrefabManager.RegisterPrefab(assetBundle, "Pickable_VolcanicStone_TW");
        var GlacierStonePickable = PrefabManager.RegisterPrefab(assetBundle, "Pickable_GlacierStone_TW");
        
        /* Sapling pieces */
        var FireLillySapling = new BuildPiece(assetBundle, "Sapling_FireLilly_TW");
        // Adding "Cultivator" as the tool places this sapling on the cultivator's build menu. The
        // same four-line pattern repeats for each crop below.
        FireLillySapling.Tool.Add("Cultivator");
        // In PieceManager the third argument is the recover flag. false means the planted
        // FireLilly_TW is not given back when the sapling is removed, whereas the stations and log
        // pieces below pass true.
        FireLillySapling.RequiredItems.Add("FireLilly_TW", 1, false);
        // NoConfig stops PieceManager from generating config entries for this piece, so its
        // one-item planting cost stays as written here.
        FireLillySapling.SpecialProperties.NoConfig = true;
        // The grown pickable is its own prefab, registered by name next to its sapling. The
        // Sapling_ and Pickable_Grown pairing repeats for the other crops.
        var FireLillyGrown = PrefabManager.RegisterPrefab(assetBundle, "Pickable_GrownFireLilly_TW");
        var AshRootSapling = new BuildPiece(assetBundle, "Sapling_AshenRoot_TW");
        AshRootSapling.Tool.Add("Cultivator");
        AshRootSapling.RequiredItems.Add("AshenRoot_TW", 1, false);
        AshRootSapling.SpecialProperties.NoConfig = true;
        var AshRootGrown = PrefabManager.RegisterPrefab(assetBundle, "Pickable_GrownAshenRoot_TW");
        var MushroomFlamecapSapling = new BuildPiece(assetBundle, "Sapling_MushroomFlamecap_TW");
        MushroomFlamecapSapling.Tool.Add("Cultivator");
        MushroomFlamecapSapling.RequiredItems.Add("MushroomFlamecap_TW", 1, false);
        MushroomFlamecapSapling.SpecialProperties.NoConfig = true;
        var MushroomFlamecapGrown = PrefabManager.RegisterPrefab(assetBundle, "Pickable_GrownMushroomFlamecap_TW");
        // The two tree saplings have no Pickable_Grown partner in this block; the BorealTree_TW
        // and BorealPineTree_TW prefabs were registered near the top of Awake.
        var BorealTreeSapling = new BuildPiece(assetBundle, "BorealTree_Sapling_TW");
        BorealTreeSapling.Tool.Add("Cultivator");
        BorealTreeSapling.RequiredItems.Add("BorealTreeCone_TW", 1, false);
        BorealTreeSapling.SpecialProperties.NoConfig = true;
        var BPTreeSapling = new BuildPiece(assetBundle, "BorealPineTree_Sapling_TW");
        BPTreeSapling.Tool.Add("Cultivator");
        BPTreeSapling.RequiredItems.Add("BorealPineTreeCone_TW", 1, false);
        BPTreeSapling.SpecialProperties.NoConfig = true;
        var PrimalLeakSapling = new BuildPiece(assetBundle, "Sapling_Primalleak_TW");
        PrimalLeakSapling.Tool.Add("Cultivator");
        PrimalLeakSapling.RequiredItems.Add("PrimalLeak_TW", 1, false);
        PrimalLeakSapling.SpecialProperties.NoConfig = true;
        var PrimalLeakSaplingPrefab = PrefabManager.RegisterPrefab(assetBundle, "Pickable_GrownPrimalLeak_TW");
        var Tundraberrysapling = new BuildPiece(assetBundle, "Sapling_Tundraberry_TW");
        Tundraberrysapling.Tool.Add("Cultivator");
        Tundraberrysapling.RequiredItems.Add("TundraBerry_TW", 1, false);
        Tundraberrysapling.SpecialProperties.NoConfig = true;
        var TundraberryGrown = PrefabManager.RegisterPrefab(assetBundle, "Pickable_GrownTundraberry_TW");
        var Mushroomwintercapsapling = new BuildPiece(assetBundle, "Sapling_MushroomWintercap_TW");
        Mushroomwintercapsapling.Tool.Add("Cultivator");
        Mushroomwintercapsapling.RequiredItems.Add("MushroomWintercap_TW", 1, false);
        Mushroomwintercapsapling.SpecialProperties.NoConfig = true;
        var MushroomWintercapGrown = PrefabManager.RegisterPrefab(assetBundle, "Pickable_GrownMushroomWintercap_TW");
        
        /* Materials */
        var ReginEssence = new Item(assetBundle, "ReginEssence_TW");
        // Crafted at RuneSphere_TW, the build piece registered below, which itself is built next
        // to YmirForge_TW. Costs compound. One essence takes 3 SmolderingCore_TW and 3
        // FrozenOrb_TW, each costing 2 of each of its three inputs. So one essence uses 6
        // VolcanicCrystal_TW, 6 Flametal, 6 VolcanicStone_TW, 6 GlacierCrystal_TW, 6
        // TyraniumBar_TW and 6 GlacierStone_TW, plus 1 YmirRemains.
        ReginEssence.Crafting.Add("RuneSphere_TW", 1);
        ReginEssence.RequiredItems.Add("SmolderingCore_TW", 3);
        ReginEssence.RequiredItems.Add("FrozenOrb_TW", 3);
        ReginEssence.RequiredItems.Add("YmirRemains", 1);
        ReginEssence.CraftAmount = 1;
        
        // Fire-side intermediate at station level 1. It is consumed by ReginEssence_TW, the
        // RuneSphere_TW piece, the fire ammo and most Surtr-side weapons.
        var SmolderingCore = new Item(assetBundle, "SmolderingCore_TW");
        SmolderingCore.Crafting.Add("YmirForge_TW", 1);
        SmolderingCore.RequiredItems.Add("VolcanicCrystal_TW", 2);
        SmolderingCore.RequiredItems.Add("Flametal", 2);
        SmolderingCore.RequiredItems.Add("VolcanicStone_TW", 2);
        SmolderingCore.CraftAmount = 1;

        // Frost counterpart of SmolderingCore_TW with the same 2-2-2 shape. Njord-side weapons
        // consume it the way Surtr-side weapons consume the core.
        var FrozenOrb = new Item(assetBundle, "FrozenOrb_TW");
        FrozenOrb.Crafting.Add("YmirForge_TW", 1);
        FrozenOrb.RequiredItems.Add("GlacierCrystal_TW", 2);
        FrozenOrb.RequiredItems.Add("TyraniumBar_TW", 2);
        FrozenOrb.RequiredItems.Add("GlacierStone_TW", 2);
        FrozenOrb.CraftAmount = 1;
        
        /* Custom Ammo */
        var ArrowTyraniumT = new Item(assetBundle, "ArrowTyranium_TW");
        // Configurability.Recipe limits what ItemManager exposes as config for this item to its
        // recipe. Items in this file that never set Configurable keep ItemManager's default.
        ArrowTyraniumT.Configurable = Configurability.Recipe;
        ArrowTyraniumT.Crafting.Add("YmirForge_TW", 1);
        ArrowTyraniumT.RequiredItems.Add("Wood", 8);
        ArrowTyraniumT.RequiredItems.Add("TyraniumBar_TW", 2);
        ArrowTyraniumT.RequiredItems.Add("Feathers", 2);
        // One craft yields 20 arrows, so each arrow costs 0.4 Wood, 0.1 TyraniumBar_TW and 0.1
        // Feathers. Every ammo recipe in this block uses a batch of 20.
        ArrowTyraniumT.CraftAmount = 20;
        // The projectile is a prefab separate from the ammo item and is registered on its own.
        // Each explosive ammo below registers both a projectile and an explosion prefab.
        var UniqueArrowTyranium = PrefabManager.RegisterPrefab(assetBundle, "bow_projectile_frost_TW");

        var ArrowFlametal = new Item(assetBundle, "ArrowFlametal_TW");
        ArrowFlametal.Configurable = Configurability.Recipe;
        ArrowFlametal.Crafting.Add("YmirForge_TW", 1);
        ArrowFlametal.RequiredItems.Add("Wood", 8);
        ArrowFlametal.RequiredItems.Add("Flametal", 2);
        ArrowFlametal.RequiredItems.Add("Feathers", 2);
        ArrowFlametal.CraftAmount = 20;
        var UniqueArrowFlametal = PrefabManager.RegisterPrefab(assetBundle, "bow_projectile_fire_TW");

        // Explosive arrows replace Wood and Feathers with a region wood and a gland: 2 + 2 + 1 per
        // batch of 20.
        var ArrowExplosiveFire = new Item(assetBundle, "ArrowExplosiveFire_TW");
        ArrowExplosiveFire.Configurable = Configurability.Recipe;
        ArrowExplosiveFire.Crafting.Add("YmirForge_TW", 1);
        ArrowExplosiveFire.RequiredItems.Add("ScorchedWood_TW", 2);
        ArrowExplosiveFire.RequiredItems.Add("Flametal", 2);
        ArrowExplosiveFire.RequiredItems.Add("LavaGland_TW", 1);
        ArrowExplosiveFire.CraftAmount = 20;
        var uniqueArrowFirePrj = PrefabManager.RegisterPrefab(assetBundle, "bow_projectile_explosivefire_TW");
        var arrowExplosionFire = PrefabManager.RegisterPrefab(assetBundle, "arrowfire_explosion_TW");

        var ArrowExplosiveFrost = new Item(assetBundle, "ArrowExplosiveFrost_TW");
        ArrowExplosiveFrost.Configurable = Configurability.Recipe;
        ArrowExplosiveFrost.Crafting.Add("YmirForge_TW", 1);
        ArrowExplosiveFrost.RequiredItems.Add("BorealWood_TW", 2);
        ArrowExplosiveFrost.RequiredItems.Add("TyraniumBar_TW", 2);
        ArrowExplosiveFrost.RequiredItems.Add("GlacierGland_TW", 1);
        ArrowExplosiveFrost.CraftAmount = 20;
        var uniqueArrowFrostPrj = PrefabManager.RegisterPrefab(assetBundle, "bow_projectile_explosivefrost_TW");
        var arrowExplosionFrost = PrefabManager.RegisterPrefab(assetBundle, "arrowfrost_explosion_TW");

        var BoltTyranium = new Item(assetBundle, "BoltTyranium_TW");
        BoltTyranium.Configurable = Configurability.Recipe;
        BoltTyranium.Crafting.Add("YmirForge_TW", 1);
        BoltTyranium.RequiredItems.Add("Wood", 8);
        BoltTyranium.RequiredItems.Add("TyraniumBar_TW", 2);
        BoltTyranium.RequiredItems.Add("Feathers", 2);
        BoltTyranium.CraftAmount = 20;
        var UniqueBoltTyranium = PrefabManager.RegisterPrefab(assetBundle, "tyraniumbolt_projectile_TW");

        var BoltFlametal = new Item(assetBundle, "BoltFlametal_TW");
        BoltFlametal.Configurable = Configurability.Recipe;
        BoltFlametal.Crafting.Add("YmirForge_TW", 1);
        BoltFlametal.RequiredItems.Add("Wood", 8);
        BoltFlametal.RequiredItems.Add("Flametal", 2);
        BoltFlametal.RequiredItems.Add("Feathers", 2);
        BoltFlametal.CraftAmount = 20;
        var UniqueBoltFlametal = PrefabManager.RegisterPrefab(assetBundle, "flametalbolt_projectile_TW");
        
        // Explosive bolts use 4 region wood instead of the arrows' 2, and a crystal in place of
        // the gland.
        var BoltExplosiveFire = new Item(assetBundle, "BoltExplosiveFire_TW");
        BoltExplosiveFire.Configurable = Configurability.Recipe;
        BoltExplosiveFire.Crafting.Add("YmirForge_TW", 1);
        BoltExplosiveFire.RequiredItems.Add("ScorchedWood_TW", 4);
        BoltExplosiveFire.RequiredItems.Add("Flametal", 2);
        BoltExplosiveFire.RequiredItems.Add("VolcanicCrystal_TW", 2);
        BoltExplosiveFire.CraftAmount = 20;
        var uniqueBoltExplosiveFire = PrefabManager.RegisterPrefab(assetBundle, "explosivefirebolt_projectile_TW");
        var boltExplosionFire = PrefabManager.RegisterPrefab(assetBundle, "boltfire_explosion_TW");

        var BoltExplosiveFrost = new Item(assetBundle, "BoltExplosiveFrost_TW");
        BoltExplosiveFrost.Configurable = Configurability.Recipe;
        BoltExplosiveFrost.Crafting.Add("YmirForge_TW", 1);
        BoltExplosiveFrost.RequiredItems.Add("BorealWood_TW", 4);
        BoltExplosiveFrost.RequiredItems.Add("TyraniumBar_TW", 2);
        BoltExplosiveFrost.RequiredItems.Add("GlacierCrystal_TW", 2);
        BoltExplosiveFrost.CraftAmount = 20;
        var uniqueBoltExplosiveFrost = PrefabManager.RegisterPrefab(assetBundle, "explosivefrostbolt_projectile_TW");
        var boltExplosionFrost = PrefabManager.RegisterPrefab(assetBundle, "boltfrost_explosion_TW");
        
        /* MELEE */
        
        /* Axes */
        var DualAxeKrom = new Item(assetBundle, "DualAxeKrom_TW");
        // Upgrade costs for this and most weapons below are about half the craft costs. Here 12
        // ReginEssence_TW to craft becomes 6 to upgrade and 20 crystals becomes 10; elsewhere an
        // odd 15 becomes 8.
        DualAxeKrom.Configurable = Configurability.Recipe;
        DualAxeKrom.Crafting.Add("YmirForge_TW", 1);
        DualAxeKrom.RequiredItems.Add("ReginEssence_TW", 12);
        DualAxeKrom.RequiredItems.Add("VolcanicCrystal_TW", 20);
        DualAxeKrom.RequiredItems.Add("GlacierCrystal_TW", 20);
        DualAxeKrom.RequiredItems.Add("AshenClaw_TW", 12);
        DualAxeKrom.RequiredUpgradeItems.Add("ReginEssence_TW", 6);
        DualAxeKrom.RequiredUpgradeItems.Add("VolcanicCrystal_TW", 10);
        DualAxeKrom.RequiredUpgradeItems.Add("GlacierCrystal_TW", 10);
        DualAxeKrom.RequiredUpgradeItems.Add("AshenClaw_TW", 6);
        DualAxeKrom.CraftAmount = 1;

        // Built through AddThrowingAxe rather than new Item so the Jewelcrafting blacklist is
        // applied when that plugin is present. CraftAmount 10 below gives ten axes per craft.
        var ThrowingAxeNjord = AddThrowingAxe("warfarefireandice", "ThrowAxeNjord_TW");
        ThrowingAxeNjord.Configurable = Configurability.Recipe;
        ThrowingAxeNjord.Crafting.Add("YmirForge_TW", 1);
        ThrowingAxeNjord.RequiredItems.Add("BorealWood_TW", 10);
        ThrowingAxeNjord.RequiredItems.Add("FrozenClaw_TW", 4);
        ThrowingAxeNjord.RequiredItems.Add("TyraniumBar_TW", 10);
        ThrowingAxeNjord.CraftAmount = 10;
        // Given the bundle name as a string instead of the assetBundle handle. This is the same
        // name the handle was registered with, so the lookup targets the same bundle.
        var ThrowingAxeNjordProjectile = PrefabManager.RegisterPrefab("warfarefireandice", "ThrowAxeNjord_projectile_TW");
        // The projectile goes into projectilePrefabsNjord, an internal static list other code in
        // the assembly can read. Awake only ever appends to it.
        projectilePrefabsNjord.Add(ThrowingAxeNjordProjectile);
        
        var ThrowingAxeSurtr = AddThrowingAxe("warfarefireandice", "ThrowAxeSurtr_TW");
        ThrowingAxeSurtr.Configurable = Configurability.Recipe;
        ThrowingAxeSurtr.Crafting.Add("YmirForge_TW", 1);
        ThrowingAxeSurtr.RequiredItems.Add("ScorchedWood_TW", 10);
        ThrowingAxeSurtr.RequiredItems.Add("AshenClaw_TW", 4);
        ThrowingAxeSurtr.RequiredItems.Add("Flametal", 10);
        ThrowingAxeSurtr.CraftAmount = 10;
        var ThrowingAxeSurtrProjectile = PrefabManager.RegisterPrefab("warfarefireandice", "ThrowAxeSurtr_projectile_TW");
        projectilePrefabsSurtr.Add(ThrowingAxeSurtrProjectile);
        
        var BattleaxeCrystalSapphire = new Item(assetBundle, "BattleaxeCrystalSapphire_TW");
        BattleaxeCrystalSapphire.Configurable = Configurability.Recipe;
        BattleaxeCrystalSapphire.Crafting.Add("YmirForge_TW", 1);
        BattleaxeCrystalSapphire.RequiredItems.Add("BorealWood_TW", 25);
        BattleaxeCrystalSapphire.RequiredItems.Add("FrozenOrb_TW", 10);
        BattleaxeCrystalSapphire.RequiredItems.Add("GlacierCrystal_TW", 15);
        BattleaxeCrystalSapphire.RequiredItems.Add("Sapphire_TW", 3);
        BattleaxeCrystalSapphire.RequiredUpgradeItems.Add("BorealWood_TW", 12);
        BattleaxeCrystalSapphire.RequiredUpgradeItems.Add("FrozenOrb_TW", 5);
        BattleaxeCrystalSapphire.RequiredUpgradeItems.Add("GlacierCrystal_TW", 8);
        BattleaxeCrystalSapphire.CraftAmount = 1;
        // Stores 1.4 under this prefab's name. While the local player makes a primary attack with
        // this weapon, AttackSpeedSystem sets the animator speed to 1.4, which is 40% faster than
        // 1.0. The crystal axes register no secondary factor, so their secondary attack speed is
        // left untouched.
        AttackSpeedSystem.RegisterMainAttacks(BattleaxeCrystalSapphire.Prefab, 1.4f);

        var BattleaxeCrystalTopaz = new Item(assetBundle, "BattleaxeCrystalTopaz_TW");
        BattleaxeCrystalTopaz.Configurable = Configurability.Recipe;
        BattleaxeCrystalTopaz.Crafting.Add("YmirForge_TW", 1);
        BattleaxeCrystalTopaz.RequiredItems.Add("ScorchedWood_TW", 25);
        BattleaxeCrystalTopaz.RequiredItems.Add("SmolderingCore_TW", 10);
        BattleaxeCrystalTopaz.RequiredItems.Add("VolcanicCrystal_TW", 15);
        BattleaxeCrystalTopaz.RequiredItems.Add("Topaz_TW", 3);
        BattleaxeCrystalTopaz.RequiredUpgradeItems.Add("ScorchedWood_TW", 12);
        BattleaxeCrystalTopaz.RequiredUpgradeItems.Add("SmolderingCore_TW", 5);
        BattleaxeCrystalTopaz.RequiredUpgradeItems.Add("VolcanicCrystal_TW", 8);
        BattleaxeCrystalTopaz.CraftAmount = 1;
        AttackSpeedSystem.RegisterMainAttacks(BattleaxeCrystalTopaz.Prefab, 1.4f);
        
        /* Spears */
        var DualSpearSvigaFrekk = new Item(assetBundle, "DualSpearSvigaFrekk_TW");
        DualSpearSvigaFrekk.Configurable = Configurability.Recipe;
        DualSpearSvigaFrekk.Crafting.Add("YmirForge_TW", 1);
        DualSpearSvigaFrekk.RequiredItems.Add("ReginEssence_TW", 12);
        DualSpearSvigaFrekk.RequiredItems.Add("DemonicEssence_TW", 10);
        DualSpearSvigaFrekk.RequiredItems.Add("ArcticMammothTusk_TW", 10);
        DualSpearSvigaFrekk.RequiredItems.Add("JotunnTooth_TW", 12);
        DualSpearSvigaFrekk.RequiredUpgradeItems.Add("ReginEssence_TW", 6);
        DualSpearSvigaFrekk.RequiredUpgradeItems.Add("DemonicEssence_TW", 5);
        DualSpearSvigaFrekk.RequiredUpgradeItems.Add("ArcticMammothTusk_TW", 5);
        DualSpearSvigaFrekk.RequiredUpgradeItems.Add("JotunnTooth_TW", 6);
        DualSpearSvigaFrekk.CraftAmount = 1;
        
        var DualSwordSkadi = new Item(assetBundle, "DualSwordSkadi_TW");
        DualSwordSkadi.Configurable = Configurability.Recipe;
        DualSwordSkadi.Crafting.Add("YmirForge_TW", 1);
        DualSwordSkadi.RequiredItems.Add("ReginEssence_TW", 12);
        DualSwordSkadi.RequiredItems.Add("ArcticSerpentScale_TW", 10);
        DualSwordSkadi.RequiredItems.Add("JotunnTooth_TW", 8);
        DualSwordSkadi.RequiredItems.Add("GlacierGland_TW", 12);
        DualSwordSkadi.RequiredUpgradeItems.Add("ReginEssence_TW", 6);
        DualSwordSkadi.RequiredUpgradeItems.Add("ArcticSerpentScale_TW", 5);
        DualSwordSkadi.RequiredUpgradeItems.Add("JotunnTooth_TW", 4);
        DualSwordSkadi.RequiredUpgradeItems.Add("GlacierGland_TW", 6);
        DualSwordSkadi.CraftAmount = 1;
        
        /* Crafting Stations */
        var YmirForgeCST = new BuildPiece(assetBundle, "YmirForge_TW");
        // Base station for almost every recipe in this file. It appears in the "Warfare" build
        // category and needs a Forge nearby to be built. The true recover flags return the 20 of
        // each material when it is torn down.
        YmirForgeCST.Category.Set("Warfare");
        YmirForgeCST.Crafting.Set(PieceManager.CraftingTable.Forge);
        YmirForgeCST.RequiredItems.Add("TyraniumBar_TW", 20, true);
        YmirForgeCST.RequiredItems.Add("Flametal", 20, true);
        YmirForgeCST.RequiredItems.Add("BorealWood_TW", 20, true);
        YmirForgeCST.RequiredItems.Add("ScorchedWood_TW", 20, true);
        
        // Needs YmirForge_TW nearby, referenced by its prefab-name string, so the base station has
        // to be built first. The four ext pieces differ only in cost.
        var YmirForgeCST_ext_0 = new BuildPiece(assetBundle, "YmirForge_ext1_TW");
        YmirForgeCST_ext_0.Category.Set("Warfare");
        YmirForgeCST_ext_0.Crafting.Set("YmirForge_TW");
        YmirForgeCST_ext_0.RequiredItems.Add("ArcticWolfPelt_TW", 10, true);
        YmirForgeCST_ext_0.RequiredItems.Add("ArcticMammothPelt_TW", 10, true);
        YmirForgeCST_ext_0.RequiredItems.Add("ArcticBearPelt_TW", 10, true);
        YmirForgeCST_ext_0.RequiredItems.Add("ArcticSerpentScale_TW", 10, true);
        
        var YmirForgeCST_ext_1 = new BuildPiece(assetBundle, "YmirForge_ext2_TW");
        YmirForgeCST_ext_1.Category.Set("Warfare");
        YmirForgeCST_ext_1.Crafting.Set("YmirForge_TW");
        YmirForgeCST_ext_1.RequiredItems.Add("TyraniumBar_TW", 25, true);
        YmirForgeCST_ext_1.RequiredItems.Add("LavaGland_TW", 8, true);
        YmirForgeCST_ext_1.RequiredItems.Add("VolcanicCrystal_TW", 12, true);
        YmirForgeCST_ext_1.RequiredItems.Add("SmolderingCore_TW", 6, true);
        
        var YmirForgeCST_ext_2 = new BuildPiece(assetBundle, "YmirForge_ext3_TW");
        YmirForgeCST_ext_2.Category.Set("Warfare");
        YmirForgeCST_ext_2.Crafting.Set("YmirForge_TW");
        YmirForgeCST_ext_2.RequiredItems.Add("VolcanicCrystal_TW", 15, true);
        YmirForgeCST_ext_2.RequiredItems.Add("LavaGland_TW", 8, true);
        YmirForgeCST_ext_2.RequiredItems.Add("TyraniumBar_TW", 25, true);
        YmirForgeCST_ext_2.RequiredItems.Add("ArcticMammothTusk_TW", 8, true);
        
        var YmirForgeCST_ext_3 = new BuildPiece(assetBundle, "YmirForge_ext4_TW");
        YmirForgeCST_ext_3.Category.Set("Warfare");
        YmirForgeCST_ext_3.Crafting.Set("YmirForge_TW");
        YmirForgeCST_ext_3.RequiredItems.Add("Flametal", 25, true);
        YmirForgeCST_ext_3.RequiredItems.Add("MinotaurHorn_TW", 8, true);
        YmirForgeCST_ext_3.RequiredItems.Add("AshenChitin_TW", 12, true);
        YmirForgeCST_ext_3.RequiredItems.Add("ArcticSerpentScale_TW", 10, true);

        // Second crafting station, also built at YmirForge_TW. ReginEssence_TW, RingLoki_TW and
        // NecklaceTyr_TW name it as their station instead of the forge.
        var RuneSphere = new BuildPiece(assetBundle, "RuneSphere_TW");
        RuneSphere.Category.Set("Warfare");
        RuneSphere.Crafting.Set("YmirForge_TW");
        RuneSphere.RequiredItems.Add("SmolderingCore_TW", 8, true);
        RuneSphere.RequiredItems.Add("FrozenOrb_TW", 8, true);
        RuneSphere.RequiredItems.Add("Topaz_TW", 5, true);
        RuneSphere.RequiredItems.Add("Sapphire_TW", 5, true);
        
        /* Construction Pieces */
        var BorealPineWallLogPC = new BuildPiece(assetBundle, "BorealPine_wall_log_TW");
        // Building pieces made at the Workbench from BorealPineWood_TW alone, all refunded on
        // removal. Short pieces cost 1, four-log and angled pieces cost 2, and long logs cost 3.
        BorealPineWallLogPC.Category.Set("Warfare");
        BorealPineWallLogPC.Crafting.Set(PieceManager.CraftingTable.Workbench);
        BorealPineWallLogPC.RequiredItems.Add("BorealPineWood_TW", 1, true);

        var BorealPineWallLog2PC = new BuildPiece(assetBundle, "BorealPine_wall_log_4_TW");
        BorealPineWallLog2PC.Category.Set("Warfare");
        BorealPineWallLog2PC.Crafting.Set(PieceManager.CraftingTable.Workbench);
        BorealPineWallLog2PC.RequiredItems.Add("BorealPineWood_TW", 2, true);
        
        var BorealPineLogPC = new BuildPiece(assetBundle, "BorealPine_log_TW");
        BorealPineLogPC.Category.Set("Warfare");
        BorealPineLogPC.Crafting.Set(PieceManager.CraftingTable.Workbench);
        BorealPineLogPC.RequiredItems.Add("BorealPineWood_TW", 1, true);
        
        var BorealPineLog2PC = new BuildPiece(assetBundle, "BorealPine_log_4x_TW");
        BorealPineLog2PC.Category.Set("Warfare");
        BorealPineLog2PC.Crafting.Set(PieceManager.CraftingTable.Workbench);
        BorealPineLog2PC.RequiredItems.Add("BorealPineWood_TW", 2, true);
        
        var BorealPineLog3PC = new BuildPiece(assetBundle, "BorealPine_log_26_TW");
        BorealPineLog3PC.Category.Set("Warfare");
        BorealPineLog3PC.Crafting.Set(PieceManager.CraftingTable.Workbench);
        BorealPineLog3PC.RequiredItems.Add("BorealPineWood_TW", 2, true);
        
        var BorealPineLog4PC = new BuildPiece(assetBundle, "BorealPine_longlog_26_TW");
        BorealPineLog4PC.Category.Set("Warfare");
        BorealPineLog4PC.Crafting.Set(PieceManager.CraftingTable.Workbench);
        BorealPineLog4PC.RequiredItems.Add("BorealPineWood_TW", 3, true);
        
        var BorealPineLog5PC = new BuildPiece(assetBundle, "BorealPine_log_45_TW");
        BorealPineLog5PC.Category.Set("Warfare");
        BorealPineLog5PC.Crafting.Set(PieceManager.CraftingTable.Workbench);
        BorealPineLog5PC.RequiredItems.Add("BorealPineWood_TW", 2, true);
        
        var BorealPineLog6PC = new BuildPiece(assetBundle, "BorealPine_longlog_45_TW");
        BorealPineLog6PC.Category.Set("Warfare");
        BorealPineLog6PC.Crafting.Set(PieceManager.CraftingTable.Workbench);
        BorealPineLog6PC.RequiredItems.Add("BorealPineWood_TW", 3, true);
        
        // Each ring needs 15 ReginEssence_TW, which through the essence recipe amounts to 45
        // SmolderingCore_TW, 45 FrozenOrb_TW and 15 YmirRemains before the other ingredients.
        var RingLoki = new Item(assetBundle, "RingLoki_TW");
        RingLoki.Crafting.Add("RuneSphere_TW", 1);
        RingLoki.RequiredItems.Add("ReginEssence_TW", 15);
        RingLoki.RequiredItems.Add("DemonicEssence_TW", 12);
        RingLoki.RequiredItems.Add("JotunnTooth_TW", 4);
        RingLoki.RequiredItems.Add("ArcticSerpentScale_TW", 8);
        RingLoki.CraftAmount = 1;
        
        var NecklaceTyr = new Item(assetBundle, "NecklaceTyr_TW");
        NecklaceTyr.Crafting.Add("RuneSphere_TW", 1);
        NecklaceTyr.RequiredItems.Add("ReginEssence_TW", 15);
        NecklaceTyr.RequiredItems.Add("LavaGland_TW", 12);
        NecklaceTyr.RequiredItems.Add("ArcticMammothTusk_TW", 4);
        NecklaceTyr.RequiredItems.Add("PrimalFenrisHairBundle_TW", 8);
        NecklaceTyr.CraftAmount = 1;
        
        var CapeArcticWolf = new Item(assetBundle, "CapeArcticWolf_TW");
        // The two pelt capes are registered for the CustomCreature shader swap; CapeAshenScale_TW
        // below is not.
        MaterialReplacer.RegisterGameObjectForShaderSwap(CapeArcticWolf.Prefab, MaterialReplacer.ShaderType.CustomCreature);
        CapeArcticWolf.Configurable = Configurability.Recipe;
        CapeArcticWolf.Crafting.Add("YmirForge_TW", 1);
        CapeArcticWolf.RequiredItems.Add("TyraniumBar_TW", 6);
        CapeArcticWolf.RequiredItems.Add("ArcticWolfPelt_TW", 6);
        CapeArcticWolf.RequiredItems.Add("PrimalFenrisHairBundle_TW", 4);
        CapeArcticWolf.RequiredUpgradeItems.Add("TyraniumBar_TW", 3);
        CapeArcticWolf.RequiredUpgradeItems.Add("ArcticWolfPelt_TW", 3);
        CapeArcticWolf.RequiredUpgradeItems.Add("PrimalFenrisHairBundle_TW", 2);
        CapeArcticWolf.CraftAmount = 1;
        
        var CapeAshenScale = new Item(assetBundle, "CapeAshenScale_TW");
        CapeAshenScale.Configurable = Configurability.Recipe;
        CapeAshenScale.Crafting.Add("YmirForge_TW", 1);
        CapeAshenScale.RequiredItems.Add("Flametal", 6);
        CapeAshenScale.RequiredItems.Add("AshenScale_TW", 6);
        CapeAshenScale.RequiredItems.Add("AshenFur_TW", 4);
        CapeAshenScale.RequiredUpgradeItems.Add("Flametal", 3);
        CapeAshenScale.RequiredUpgradeItems.Add("AshenScale_TW", 3);
        CapeAshenScale.RequiredUpgradeItems.Add("AshenFur_TW", 2);
        CapeAshenScale.CraftAmount = 1;
        
        var CapeMammoth = new Item(assetBundle, "CapeMammoth_TW");
        MaterialReplacer.RegisterGameObjectForShaderSwap(CapeMammoth.Prefab, MaterialReplacer.ShaderType.CustomCreature);
        CapeMammoth.Configurable = Configurability.Recipe;
        CapeMammoth.Crafting.Add("YmirForge_TW", 1);
        CapeMammoth.RequiredItems.Add("TyraniumBar_TW", 6);
        CapeMammoth.RequiredItems.Add("ArcticMammothPelt_TW", 6);
        CapeMammoth.RequiredItems.Add("ArcticBearPelt_TW", 4);
        CapeMammoth.RequiredUpgradeItems.Add("TyraniumBar_TW", 3);
        CapeMammoth.RequiredUpgradeItems.Add("ArcticMammothPelt_TW", 3);
        CapeMammoth.RequiredUpgradeItems.Add("ArcticBearPelt_TW", 2);
        CapeMammoth.CraftAmount = 1;
        
        /* NORSE WEAPONS */
        
        /* Axes */
        var AxeNjord = new Item(assetBundle, "AxeNjord_TW");
        // The Njord and Surtr weapons mirror each other in station, counts and upgrade halves.
        // Frost materials such as FrozenOrb_TW and BorealWood_TW on the Njord side are matched by
        // fire materials such as SmolderingCore_TW and ScorchedWood_TW on the Surtr side.
        AxeNjord.Configurable = Configurability.Recipe;
        AxeNjord.Crafting.Add("YmirForge_TW", 1);
        AxeNjord.RequiredItems.Add("FrozenOrb_TW", 10);
        AxeNjord.RequiredItems.Add("BorealWood_TW", 20);
        AxeNjord.RequiredItems.Add("ArcticSerpentScale_TW", 12);
        AxeNjord.RequiredItems.Add("FrozenClaw_TW", 15);
        AxeNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 5);
        AxeNjord.RequiredUpgradeItems.Add("BorealWood_TW", 10);
        AxeNjord.RequiredUpgradeItems.Add("ArcticSerpentScale_TW", 6);
        AxeNjord.RequiredUpgradeItems.Add("FrozenClaw_TW", 8);
        AxeNjord.CraftAmount = 1;
        
        var AxeSurtr = new Item(assetBundle, "AxeSurtr_TW");
        AxeSurtr.Configurable = Configurability.Recipe;
        AxeSurtr.Crafting.Add("YmirForge_TW", 1);
        AxeSurtr.RequiredItems.Add("SmolderingCore_TW", 10);
        AxeSurtr.RequiredItems.Add("ScorchedWood_TW", 20);
        AxeSurtr.RequiredItems.Add("AshenScale_TW", 12);
        AxeSurtr.RequiredItems.Add("AshenFang_TW", 15);
        AxeSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 5);
        AxeSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 10);
        AxeSurtr.RequiredUpgradeItems.Add("AshenScale_TW", 6);
        AxeSurtr.RequiredUpgradeItems.Add("AshenFang_TW", 8);
        AxeSurtr.CraftAmount = 1;
        
        // The polearm pair costs more wood than the one-handed axes: 30 instead of 20, and 12 orbs
        // or cores instead of 10.
        var AtgeirNjord = new Item(assetBundle, "AtgeirNjord_TW");
        AtgeirNjord.Configurable = Configurability.Recipe;
        AtgeirNjord.Crafting.Add("YmirForge_TW", 1);
        AtgeirNjord.RequiredItems.Add("FrozenOrb_TW", 12);
        AtgeirNjord.RequiredItems.Add("BorealWood_TW", 30);
        AtgeirNjord.RequiredItems.Add("ArcticMammothTusk_TW", 12);
        AtgeirNjord.RequiredItems.Add("FrozenClaw_TW", 15);
        AtgeirNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 6);
        AtgeirNjord.RequiredUpgradeItems.Add("BorealWood_TW", 15);
        AtgeirNjord.RequiredUpgradeItems.Add("ArcticMammothTusk_TW", 6);
        AtgeirNjord.RequiredUpgradeItems.Add("FrozenClaw_TW", 8);
        AtgeirNjord.CraftAmount = 1;
        
        var AtgeirSurtr = new Item(assetBundle, "AtgeirSurtr_TW");
        AtgeirSurtr.Configurable = Configurability.Recipe;
        AtgeirSurtr.Crafting.Add("YmirForge_TW", 1);
        AtgeirSurtr.RequiredItems.Add("SmolderingCore_TW", 12);
        AtgeirSurtr.RequiredItems.Add("ScorchedWood_TW", 30);
        AtgeirSurtr.RequiredItems.Add("MinotaurHorn_TW", 12);
        AtgeirSurtr.RequiredItems.Add("AshenClaw_TW", 15);
        AtgeirSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 6);
        AtgeirSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 15);
        AtgeirSurtr.RequiredUpgradeItems.Add("MinotaurHorn_TW", 6);
        AtgeirSurtr.RequiredUpgradeItems.Add("AshenClaw_TW", 8);
        
        // Both attack kinds are sped up, 1.4 for primary and 1.3 for secondary. AttackSpeedSystem
        // picks the table from the player's m_currentAttackIsSecondary flag.
        var BattleaxeNjord = new Item(assetBundle, "BattleaxeNjord_TW");
        BattleaxeNjord.Configurable = Configurability.Recipe;
        BattleaxeNjord.Crafting.Add("YmirForge_TW", 1);
        BattleaxeNjord.RequiredItems.Add("FrozenOrb_TW", 12);
        BattleaxeNjord.RequiredItems.Add("BorealWood_TW", 25);
        BattleaxeNjord.RequiredItems.Add("ArcticWolfPelt_TW", 12);
        BattleaxeNjord.RequiredItems.Add("FrozenFang_TW", 15);
        BattleaxeNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 6);
        BattleaxeNjord.RequiredUpgradeItems.Add("BorealWood_TW", 12);
        BattleaxeNjord.RequiredUpgradeItems.Add("ArcticWolfPelt_TW", 6);
        BattleaxeNjord.RequiredUpgradeItems.Add("FrozenFang_TW", 8);
        BattleaxeNjord.CraftAmount = 1;
        AttackSpeedSystem.RegisterMainAttacks(BattleaxeNjord.Prefab, 1.4f);
        AttackSpeedSystem.RegisterSecondaryAttacks(BattleaxeNjord.Prefab, 1.3f);

        var BattleaxeSurtr = new Item(assetBundle, "BattleaxeSurtr_TW");
        BattleaxeSurtr.Configurable = Configurability.Recipe;
        BattleaxeSurtr.Crafting.Add("YmirForge_TW", 1);
        BattleaxeSurtr.RequiredItems.Add("SmolderingCore_TW", 12);
        BattleaxeSurtr.RequiredItems.Add("ScorchedWood_TW", 25);
        BattleaxeSurtr.RequiredItems.Add("AshenFur_TW", 12);
        BattleaxeSurtr.RequiredItems.Add("AshenFang_TW", 15);
        BattleaxeSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 6);
        BattleaxeSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 12);
        BattleaxeSurtr.RequiredUpgradeItems.Add("AshenFur_TW", 6);
        BattleaxeSurtr.RequiredUpgradeItems.Add("AshenFang_TW", 8);
        BattleaxeSurtr.CraftAmount = 1;
        AttackSpeedSystem.RegisterMainAttacks(BattleaxeSurtr.Prefab, 1.4f);
        AttackSpeedSystem.RegisterSecondaryAttacks(BattleaxeSurtr.Prefab, 1.3f);
        
        var BattleaxeDragon = new Item(assetBundle, "BattleaxeDragon_TW");
        BattleaxeDragon.Configurable = Configurability.Recipe;
        BattleaxeDragon.Configurable = Configurability.Drop;
        // Needs the station at level 2 rather than 1, as do the level-2 shields further down.
        BattleaxeDragon.Crafting.Add("YmirForge_TW", 2);
        BattleaxeDragon.RequiredUpgradeItems.Add("AshenClaw_TW", 5);
        BattleaxeDragon.RequiredUpgradeItems.Add("AshenFang_TW", 5);
        BattleaxeDragon.RequiredUpgradeItems.Add("LavaGland_TW", 5);
        BattleaxeDragon.RequiredUpgradeItems.Add("ReginEssence_TW", 8);
        BattleaxeDragon.CraftAmount = 1;
        AttackSpeedSystem.RegisterMainAttacks(BattleaxeDragon.Prefab, 1.4f);
        // Area prefab belonging to this axe, registered by name like the other effect prefabs.
        var dragonaxeAOE = PrefabManager.RegisterPrefab(assetBundle, "BattleAxeDragon_AOEburn_TW");

        /* Hammers */
        var BattlehammerNjord = new Item(assetBundle, "BattlehammerNjord_TW");
        // The battlehammers get a primary factor of 1.1 only, so their secondary attack keeps
        // whatever animator speed is already set. Smasher is linked to both by name above.
        BattlehammerNjord.Configurable = Configurability.Recipe;
        BattlehammerNjord.Crafting.Add("YmirForge_TW", 1);
        BattlehammerNjord.RequiredItems.Add("FrozenOrb_TW", 12);
        BattlehammerNjord.RequiredItems.Add("BorealWood_TW", 25);
        BattlehammerNjord.RequiredItems.Add("ArcticBearPelt_TW", 12);
        BattlehammerNjord.RequiredItems.Add("ArcticSerpentScale_TW", 15);
        BattlehammerNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 6);
        BattlehammerNjord.RequiredUpgradeItems.Add("BorealWood_TW", 12);
        BattlehammerNjord.RequiredUpgradeItems.Add("ArcticBearPelt_TW", 6);
        BattlehammerNjord.RequiredUpgradeItems.Add("ArcticSerpentScale_TW", 8);
        BattlehammerNjord.CraftAmount = 1;
        AttackSpeedSystem.RegisterMainAttacks(BattlehammerNjord.Prefab, 1.1f);
        
        var BattlehammerSurtr = new Item(assetBundle, "BattlehammerSurtr_TW");
        BattlehammerSurtr.Configurable = Configurability.Recipe;
        BattlehammerSurtr.Crafting.Add("YmirForge_TW", 1);
        BattlehammerSurtr.RequiredItems.Add("SmolderingCore_TW", 12);
        BattlehammerSurtr.RequiredItems.Add("ScorchedWood_TW", 25);
        BattlehammerSurtr.RequiredItems.Add("DemonicEssence_TW", 12);
        BattlehammerSurtr.RequiredItems.Add("AshenScale_TW", 15);
        BattlehammerSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 6);
        BattlehammerSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 12);
        BattlehammerSurtr.RequiredUpgradeItems.Add("DemonicEssence_TW", 6);
        BattlehammerSurtr.RequiredUpgradeItems.Add("AshenScale_TW", 8);
        BattlehammerSurtr.CraftAmount = 1;
        AttackSpeedSystem.RegisterMainAttacks(BattlehammerSurtr.Prefab, 1.1f);
        
        /* Bows */
        var BowUllr = new Item(assetBundle, "BowUllr_TW");
        // The one bow in this block built from BorealPineWood_TW and ReginEssence_TW instead of a
        // region orb or core. It gets no speed registration.
        BowUllr.Configurable = Configurability.Recipe;
        BowUllr.Crafting.Add("YmirForge_TW", 1);
        BowUllr.RequiredItems.Add("BorealPineWood_TW", 25);
        BowUllr.RequiredItems.Add("JotunnTooth_TW", 20);
        BowUllr.RequiredItems.Add("ArcticMammothTusk_TW", 20);
        BowUllr.RequiredItems.Add("ReginEssence_TW", 10);
        BowUllr.RequiredUpgradeItems.Add("BorealPineWood_TW", 15);
        BowUllr.RequiredUpgradeItems.Add("JotunnTooth_TW", 10);
        BowUllr.RequiredUpgradeItems.Add("ArcticMammothTusk_TW", 10);
        BowUllr.RequiredUpgradeItems.Add("ReginEssence_TW", 5);
        BowUllr.CraftAmount = 1;
        
        var BowNjord = new Item(assetBundle, "BowNjord_TW");
        BowNjord.Configurable = Configurability.Recipe;
        BowNjord.Crafting.Add("YmirForge_TW", 1);
        BowNjord.RequiredItems.Add("FrozenOrb_TW", 10);
        BowNjord.RequiredItems.Add("BorealWood_TW", 30);
        BowNjord.RequiredItems.Add("GlacierGland_TW", 12);
        BowNjord.RequiredItems.Add("FrozenFang_TW", 15);
        BowNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 5);
        BowNjord.RequiredUpgradeItems.Add("BorealWood_TW", 15);
        BowNjord.RequiredUpgradeItems.Add("GlacierGland_TW", 6);
        BowNjord.RequiredUpgradeItems.Add("FrozenFang_TW", 8);
        BowNjord.CraftAmount = 1;
        
        var BowSurtr = new Item(assetBundle, "BowSurtr_TW");
        BowSurtr.Configurable = Configurability.Recipe;
        BowSurtr.Crafting.Add("YmirForge_TW", 1);
        BowSurtr.RequiredItems.Add("SmolderingCore_TW", 10);
        BowSurtr.RequiredItems.Add("ScorchedWood_TW", 30);
        BowSurtr.RequiredItems.Add("LavaGland_TW", 12);
        BowSurtr.RequiredItems.Add("AshenFang_TW", 15);
        BowSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 5);
        BowSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 15);
        BowSurtr.RequiredUpgradeItems.Add("LavaGland_TW", 6);
        BowSurtr.RequiredUpgradeItems.Add("AshenFang_TW", 8);
        
        var GreatbowNjord = new Item(assetBundle, "GreatbowNjord_TW");
        GreatbowNjord.Configurable = Configurability.Recipe;
        GreatbowNjord.Crafting.Add("YmirForge_TW", 1);
        GreatbowNjord.RequiredItems.Add("FrozenOrb_TW", 12);
        GreatbowNjord.RequiredItems.Add("BorealWood_TW", 40);
        GreatbowNjord.RequiredItems.Add("JotunnTooth_TW", 12);
        GreatbowNjord.RequiredItems.Add("GlacierGland_TW", 15);
        GreatbowNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 4);
        GreatbowNjord.RequiredUpgradeItems.Add("BorealWood_TW", 20);
        GreatbowNjord.RequiredUpgradeItems.Add("JotunnTooth_TW", 6);
        GreatbowNjord.RequiredUpgradeItems.Add("GlacierGland_TW", 8);
        GreatbowNjord.CraftAmount = 1;
        // The greatbows have the largest factor, 2.2, so the attack animation runs 2.2 times as
        // fast as at 1.0. Pierced is linked to both by name above.
        AttackSpeedSystem.RegisterMainAttacks(GreatbowNjord.Prefab, 2.2f);
        
        var GreatbowSurtr = new Item(assetBundle, "GreatbowSurtr_TW");
        GreatbowSurtr.Configurable = Configurability.Recipe;
        GreatbowSurtr.Crafting.Add("YmirForge_TW", 1);
        GreatbowSurtr.RequiredItems.Add("SmolderingCore_TW", 12);
        GreatbowSurtr.RequiredItems.Add("ScorchedWood_TW", 40);
        GreatbowSurtr.RequiredItems.Add("MinotaurHorn_TW", 12);
        GreatbowSurtr.RequiredItems.Add("LavaGland_TW", 15);
        GreatbowSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 4);
        GreatbowSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 20);
        GreatbowSurtr.RequiredUpgradeItems.Add("MinotaurHorn_TW", 6);
        GreatbowSurtr.RequiredUpgradeItems.Add("LavaGland_TW", 8);
        GreatbowSurtr.CraftAmount = 1;
        AttackSpeedSystem.RegisterMainAttacks(GreatbowSurtr.Prefab, 2.2f);
        
        // The crossbows register no speed factor, so AttackSpeedSystem finds no entry for them and
        // leaves their animation speed alone.
        var CrossbowNjord = new Item(assetBundle, "CrossbowNjord_TW");
        CrossbowNjord.Configurable = Configurability.Recipe;
        CrossbowNjord.Crafting.Add("YmirForge_TW", 1);
        CrossbowNjord.RequiredItems.Add("FrozenOrb_TW", 12);
        CrossbowNjord.RequiredItems.Add("BorealWood_TW", 30);
        CrossbowNjord.RequiredItems.Add("GlacierGland_TW", 12);
        CrossbowNjord.RequiredItems.Add("GlacierCrystal_TW", 15);
        CrossbowNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 4);
        CrossbowNjord.RequiredUpgradeItems.Add("BorealWood_TW", 15);
        CrossbowNjord.RequiredUpgradeItems.Add("GlacierGland_TW", 6);
        CrossbowNjord.RequiredUpgradeItems.Add("GlacierCrystal_TW", 8);
        CrossbowNjord.CraftAmount = 1;
        
        var CrossbowSurtr = new Item(assetBundle, "CrossbowSurtr_TW");
        CrossbowSurtr.Configurable = Configurability.Recipe;
        CrossbowSurtr.Crafting.Add("YmirForge_TW", 1);
        CrossbowSurtr.RequiredItems.Add("SmolderingCore_TW", 12);
        CrossbowSurtr.RequiredItems.Add("ScorchedWood_TW", 30);
        CrossbowSurtr.RequiredItems.Add("LavaGland_TW", 12);
        CrossbowSurtr.RequiredItems.Add("VolcanicCrystal_TW", 15);
        CrossbowSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 4);
        CrossbowSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 15);
        CrossbowSurtr.RequiredUpgradeItems.Add("LavaGland_TW", 6);
        CrossbowSurtr.RequiredUpgradeItems.Add("VolcanicCrystal_TW", 8);
        CrossbowSurtr.CraftAmount = 1;
        
        /* Swords */
        var BastardSurtr = new Item(assetBundle, "BastardSurtr_TW");
        BastardSurtr.Configurable = Configurability.Recipe;
        BastardSurtr.Crafting.Add("YmirForge_TW", 1);
        BastardSurtr.RequiredItems.Add("SmolderingCore_TW", 12);
        BastardSurtr.RequiredItems.Add("ScorchedWood_TW", 25);
        BastardSurtr.RequiredItems.Add("MinotaurHorn_TW", 12);
        BastardSurtr.RequiredItems.Add("AshenClaw_TW", 15);
        BastardSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 6);
        BastardSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 12);
        BastardSurtr.RequiredUpgradeItems.Add("MinotaurHorn_TW", 6);
        BastardSurtr.RequiredUpgradeItems.Add("AshenClaw_TW", 8);
        BastardSurtr.CraftAmount = 1;
        AttackSpeedSystem.RegisterMainAttacks(BastardSurtr.Prefab, 1.4f);
        AttackSpeedSystem.RegisterSecondaryAttacks(BastardSurtr.Prefab, 1.3f);
        
        var BastardNjord = new Item(assetBundle, "BastardNjord_TW");
        BastardNjord.Configurable = Configurability.Recipe;
        BastardNjord.Crafting.Add("YmirForge_TW", 1);
        BastardNjord.RequiredItems.Add("FrozenOrb_TW", 12);
        BastardNjord.RequiredItems.Add("BorealWood_TW", 25);
        BastardNjord.RequiredItems.Add("PrimalFenrisHairBundle_TW", 10);
        BastardNjord.RequiredItems.Add("FrozenClaw_TW", 15);
        BastardNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 6);
        BastardNjord.RequiredUpgradeItems.Add("BorealWood_TW", 12);
        BastardNjord.RequiredUpgradeItems.Add("PrimalFenrisHairBundle_TW", 5);
        BastardNjord.RequiredUpgradeItems.Add("FrozenClaw_TW", 8);
        BastardNjord.CraftAmount = 1;
        AttackSpeedSystem.RegisterMainAttacks(BastardNjord.Prefab, 1.4f);
        AttackSpeedSystem.RegisterSecondaryAttacks(BastardNjord.Prefab, 1.3f);
        
        var ClaymoreJotunn = new Item(assetBundle, "ClaymoreJotunn_TW");
        ClaymoreJotunn.Configurable = Configurability.Recipe;
        ClaymoreJotunn.Crafting.Add("YmirForge_TW", 1);
        ClaymoreJotunn.RequiredItems.Add("FrozenOrb_TW", 12);
        ClaymoreJotunn.RequiredItems.Add("BlackIce_TW", 50);
        ClaymoreJotunn.RequiredItems.Add("GlacierCrystal_TW", 25);
        ClaymoreJotunn.RequiredItems.Add("EyeOfSkadi_TW", 1);
        ClaymoreJotunn.RequiredUpgradeItems.Add("FrozenOrb_TW", 6);
        ClaymoreJotunn.RequiredUpgradeItems.Add("BlackIce_TW", 25);
        ClaymoreJotunn.RequiredUpgradeItems.Add("GlacierCrystal_TW", 12);
        ClaymoreJotunn.CraftAmount = 1;
        // Only this claymore's secondary attack is sped up, by 1.15. Its primary has no entry, so
        // the Prefix leaves the animator unchanged during primary attacks.
        AttackSpeedSystem.RegisterSecondaryAttacks(ClaymoreJotunn.Prefab, 1.15f);
        
        var ClaymoreNjord = new Item(assetBundle, "ClaymoreNjord_TW");
        ClaymoreNjord.Configurable = Configurability.Recipe;
        ClaymoreNjord.Crafting.Add("YmirForge_TW", 1);
        ClaymoreNjord.RequiredItems.Add("FrozenOrb_TW", 12);
        ClaymoreNjord.RequiredItems.Add("BorealWood_TW", 25);
        ClaymoreNjord.RequiredItems.Add("ArcticMammothTusk_TW", 12);
        ClaymoreNjord.RequiredItems.Add("FrozenFang_TW", 15);
        ClaymoreNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 6);
        ClaymoreNjord.RequiredUpgradeItems.Add("BorealWood_TW", 12);
        ClaymoreNjord.RequiredUpgradeItems.Add("ArcticMammothTusk_TW", 6);
        ClaymoreNjord.RequiredUpgradeItems.Add("FrozenFang_TW", 8);
        ClaymoreNjord.CraftAmount = 1;
        AttackSpeedSystem.RegisterMainAttacks(ClaymoreNjord.Prefab, 1.1f);
        AttackSpeedSystem.RegisterSecondaryAttacks(ClaymoreNjord.Prefab, 1.15f);
        
        var ClaymoreSurtr = new Item(assetBundle, "ClaymoreSurtr_TW");
        ClaymoreSurtr.Configurable = Configurability.Recipe;
        ClaymoreSurtr.Crafting.Add("YmirForge_TW", 1);
        ClaymoreSurtr.RequiredItems.Add("SmolderingCore_TW", 12);
        ClaymoreSurtr.RequiredItems.Add("ScorchedWood_TW", 25);
        ClaymoreSurtr.RequiredItems.Add("DemonicEssence_TW", 12);
        ClaymoreSurtr.RequiredItems.Add("AshenFang_TW", 15);
        ClaymoreSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 6);
        ClaymoreSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 12);
        ClaymoreSurtr.RequiredUpgradeItems.Add("DemonicEssence_TW", 6);
        ClaymoreSurtr.RequiredUpgradeItems.Add("AshenFang_TW", 8);
        ClaymoreSurtr.CraftAmount = 1;
        AttackSpeedSystem.RegisterMainAttacks(ClaymoreSurtr.Prefab, 1.1f);
        AttackSpeedSystem.RegisterSecondaryAttacks(ClaymoreSurtr.Prefab, 1.15f);
        
        var GlacierBlade = new Item(assetBundle, "GlacierBlade_TW");
        GlacierBlade.Configurable = Configurability.Recipe;
        GlacierBlade.Crafting.Add("YmirForge_TW", 1);
        GlacierBlade.RequiredItems.Add("FrozenOrb_TW", 12);
        GlacierBlade.RequiredItems.Add("BlackIce_TW", 50);
        GlacierBlade.RequiredItems.Add("GlacierCrystal_TW", 25);
        GlacierBlade.RequiredItems.Add("EyeOfSkadi_TW", 1);
        GlacierBlade.RequiredUpgradeItems.Add("FrozenOrb_TW", 6);
        GlacierBlade.RequiredUpgradeItems.Add("BlackIce_TW", 25);
        GlacierBlade.RequiredUpgradeItems.Add("GlacierCrystal_TW", 12);
        GlacierBlade.CraftAmount = 1;
        
        var VolcanicBlade = new Item(assetBundle, "VolcanicBlade_TW");
        VolcanicBlade.Configurable = Configurability.Recipe;
        VolcanicBlade.Crafting.Add("YmirForge_TW", 1);
        // Takes one finished GlacierBlade_TW as an ingredient, so crafting a VolcanicBlade_TW
        // consumes that blade.
        VolcanicBlade.RequiredItems.Add("GlacierBlade_TW", 1);
        VolcanicBlade.RequiredItems.Add("SmolderingCore_TW", 3);
        VolcanicBlade.RequiredItems.Add("VolcanicCrystal_TW", 12);
        VolcanicBlade.RequiredItems.Add("VolcanicStone_TW", 25);
        VolcanicBlade.RequiredUpgradeItems.Add("SmolderingCore_TW", 6);
        VolcanicBlade.RequiredUpgradeItems.Add("VolcanicCrystal_TW", 25);
        VolcanicBlade.RequiredUpgradeItems.Add("VolcanicStone_TW", 12);
        VolcanicBlade.CraftAmount = 1;
        
        var FistNjord = new Item(assetBundle, "FistNjord_TW");
        FistNjord.Configurable = Configurability.Recipe;
        FistNjord.Crafting.Add("YmirForge_TW", 1);
        FistNjord.RequiredItems.Add("FrozenOrb_TW", 10);
        FistNjord.RequiredItems.Add("FrozenClaw_TW", 10);
        FistNjord.RequiredItems.Add("FrozenFang_TW", 10);
        FistNjord.RequiredItems.Add("PrimalFenrisHairBundle_TW", 8);
        FistNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 5);
        FistNjord.RequiredUpgradeItems.Add("FrozenClaw_TW", 5);
        FistNjord.RequiredUpgradeItems.Add("FrozenFang_TW", 5);
        FistNjord.RequiredUpgradeItems.Add("PrimalFenrisHairBundle_TW", 4);
        FistNjord.CraftAmount = 1;
        // The knuckles use 1.7 for primary attacks, the second highest factor after the greatbows.
        // SmashnBash is linked to this one by name.
        AttackSpeedSystem.RegisterMainAttacks(FistNjord.Prefab, 1.7f);
        
        var FistFenrisSurtr = new Item(assetBundle, "FistSurtr_TW");
        FistFenrisSurtr.Configurable = Configurability.Recipe;
        FistFenrisSurtr.Crafting.Add("YmirForge_TW", 1);
        FistFenrisSurtr.RequiredItems.Add("SmolderingCore_TW", 10);
        FistFenrisSurtr.RequiredItems.Add("AshenClaw_TW", 10);
        FistFenrisSurtr.RequiredItems.Add("AshenFang_TW", 10);
        FistFenrisSurtr.RequiredItems.Add("VolcanicCrystal_TW", 15);
        FistFenrisSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 5);
        FistFenrisSurtr.RequiredUpgradeItems.Add("AshenClaw_TW", 5);
        FistFenrisSurtr.RequiredUpgradeItems.Add("AshenFang_TW", 5);
        FistFenrisSurtr.RequiredUpgradeItems.Add("VolcanicCrystal_TW", 8);
        AttackSpeedSystem.RegisterMainAttacks(FistFenrisSurtr.Prefab, 1.7f);
        AttackSpeedSystem.RegisterSecondaryAttacks(FistFenrisSurtr.Prefab, 1.2f);

        
        /* Knives */
        var KnifeNjord = new Item(assetBundle, "KnifeNjord_TW");
        // Both knives are linked to Haste by name above and register no attack speed.
        KnifeNjord.Configurable = Configurability.Recipe;
        KnifeNjord.Crafting.Add("YmirForge_TW", 1);
        KnifeNjord.RequiredItems.Add("FrozenOrb_TW", 10);
        KnifeNjord.RequiredItems.Add("BorealWood_TW", 20);
        KnifeNjord.RequiredItems.Add("ArcticBearPelt_TW", 12);
        KnifeNjord.RequiredItems.Add("FrozenClaw_TW", 15);
        KnifeNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 5);
        KnifeNjord.RequiredUpgradeItems.Add("BorealWood_TW", 10);
        KnifeNjord.RequiredUpgradeItems.Add("ArcticBearPelt_TW", 6);
        KnifeNjord.RequiredUpgradeItems.Add("FrozenClaw_TW", 8);
        KnifeNjord.CraftAmount = 1;
        
        var KnifeSurtr = new Item(assetBundle, "KnifeSurtr_TW");
        KnifeSurtr.Configurable = Configurability.Recipe;
        KnifeSurtr.Crafting.Add("YmirForge_TW", 1);
        KnifeSurtr.RequiredItems.Add("SmolderingCore_TW", 10);
        KnifeSurtr.RequiredItems.Add("ScorchedWood_TW", 20);
        KnifeSurtr.RequiredItems.Add("AshenChitin_TW", 12);
        KnifeSurtr.RequiredItems.Add("AshenClaw_TW", 15);
        KnifeSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 5);
        KnifeSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 10);
        KnifeSurtr.RequiredUpgradeItems.Add("AshenChitin_TW", 6);
        KnifeSurtr.RequiredUpgradeItems.Add("AshenClaw_TW", 8);
        KnifeSurtr.CraftAmount = 1;
        
        /* Hammers */
        
        var DualHammerStormstrike = new Item(assetBundle, "DualHammerStormstrike_TW");
        DualHammerStormstrike.Configurable = Configurability.Recipe;
        DualHammerStormstrike.Crafting.Add("YmirForge_TW", 1);
        DualHammerStormstrike.RequiredUpgradeItems.Add("ReginEssence_TW", 12);
        DualHammerStormstrike.RequiredUpgradeItems.Add("BlackIce_TW", 30);
        DualHammerStormstrike.RequiredUpgradeItems.Add("GlacierGland_TW", 10);
        DualHammerStormstrike.RequiredUpgradeItems.Add("LavaGland_TW", 10);
        DualHammerStormstrike.CraftAmount = 1;
        // Tornado and sound prefabs tied to this hammer by name; AdrenalineLightning is linked to
        // the hammer itself above.
        var stormstrikeprojectile = PrefabManager.RegisterPrefab(assetBundle, "StormstrikeHammerSecondary_Tornado_TW");
        var stormstrikeWindGust_SFX = PrefabManager.RegisterPrefab(assetBundle, "sfx_StormStrikeWindGust_TW");
        var stormstrikeWindStart_SFX = PrefabManager.RegisterPrefab(assetBundle, "sfx_StormStrikeWindStart_TW");
        var stormstrike_SFX = PrefabManager.RegisterPrefab(assetBundle, "sfx_StormStrike_secondaryhit_TW");
        
        var DualHammerRageHatred = new Item(assetBundle, "DualHammerRageHatred_TW");
        DualHammerRageHatred.Configurable = Configurability.Recipe;
        DualHammerRageHatred.Crafting.Add("YmirForge_TW", 1);
        DualHammerRageHatred.RequiredItems.Add("ReginEssence_TW", 12);
        DualHammerRageHatred.RequiredItems.Add("MinotaurHorn_TW", 10);
        DualHammerRageHatred.RequiredItems.Add("AshenClaw_TW", 10);
        DualHammerRageHatred.RequiredItems.Add("LavaGland_TW", 12);
        DualHammerRageHatred.RequiredUpgradeItems.Add("ReginEssence_TW", 6);
        DualHammerRageHatred.RequiredUpgradeItems.Add("MinotaurHorn_TW", 4);
        DualHammerRageHatred.RequiredUpgradeItems.Add("DemonicEssence_TW", 4);
        DualHammerRageHatred.RequiredUpgradeItems.Add("LavaGland_TW", 6);
        DualHammerRageHatred.CraftAmount = 1;
        
        var MaceNjord = new Item(assetBundle, "MaceNjord_TW");
        MaceNjord.Configurable = Configurability.Recipe;
        MaceNjord.Crafting.Add("YmirForge_TW", 1);
        MaceNjord.RequiredItems.Add("FrozenOrb_TW", 10);
        MaceNjord.RequiredItems.Add("BorealWood_TW", 20);
        MaceNjord.RequiredItems.Add("ArcticSerpentScale_TW", 12);
        MaceNjord.RequiredItems.Add("PrimalFenrisHairBundle_TW", 10);
        MaceNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 5);
        MaceNjord.RequiredUpgradeItems.Add("BorealWood_TW", 10);
        MaceNjord.RequiredUpgradeItems.Add("ArcticSerpentScale_TW", 6);
        MaceNjord.RequiredUpgradeItems.Add("PrimalFenrisHairBundle_TW", 5);
        MaceNjord.CraftAmount = 1;
        
        var MaceSurtr = new Item(assetBundle, "MaceSurtr_TW");
        MaceSurtr.Configurable = Configurability.Recipe;
        MaceSurtr.Crafting.Add("YmirForge_TW", 1);
        MaceSurtr.RequiredItems.Add("SmolderingCore_TW", 10);
        MaceSurtr.RequiredItems.Add("ScorchedWood_TW", 20);
        MaceSurtr.RequiredItems.Add("AshenChitin_TW", 12);
        MaceSurtr.RequiredItems.Add("AshenFang_TW", 15);
        MaceSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 5);
        MaceSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 10);
        MaceSurtr.RequiredUpgradeItems.Add("AshenChitin_TW", 6);
        MaceSurtr.RequiredUpgradeItems.Add("AshenFang_TW", 8);
        MaceSurtr.CraftAmount = 1;
        
        var SledgeNjord = new Item(assetBundle, "SledgeNjord_TW");
        // The sledges use 1.45 for primary attacks. Bash is linked to both with the positional
        // value 8 above.
        SledgeNjord.Configurable = Configurability.Recipe;
        SledgeNjord.Crafting.Add("YmirForge_TW", 1);
        SledgeNjord.RequiredItems.Add("FrozenOrb_TW", 12);
        SledgeNjord.RequiredItems.Add("BorealWood_TW", 25);
        SledgeNjord.RequiredItems.Add("ArcticMammothPelt_TW", 12);
        SledgeNjord.RequiredItems.Add("FrozenClaw_TW", 15);
        SledgeNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 6);
        SledgeNjord.RequiredUpgradeItems.Add("BorealWood_TW", 12);
        SledgeNjord.RequiredUpgradeItems.Add("ArcticMammothPelt_TW", 6);
        SledgeNjord.RequiredUpgradeItems.Add("FrozenClaw_TW", 8);
        SledgeNjord.CraftAmount = 1;
        AttackSpeedSystem.RegisterMainAttacks(SledgeNjord.Prefab, 1.45f);
        
        var SledgeSurtr = new Item(assetBundle, "SledgeSurtr_TW");
        SledgeSurtr.Configurable = Configurability.Recipe;
        SledgeSurtr.Crafting.Add("YmirForge_TW", 1);
        SledgeSurtr.RequiredItems.Add("SmolderingCore_TW", 12);
        SledgeSurtr.RequiredItems.Add("ScorchedWood_TW", 25);
        SledgeSurtr.RequiredItems.Add("AshenFur_TW", 12);
        SledgeSurtr.RequiredItems.Add("AshenClaw_TW", 15);
        SledgeSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 6);
        SledgeSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 12);
        SledgeSurtr.RequiredUpgradeItems.Add("AshenFur_TW", 6);
        SledgeSurtr.RequiredUpgradeItems.Add("AshenClaw_TW", 8);
        SledgeSurtr.CraftAmount = 1; 
        AttackSpeedSystem.RegisterMainAttacks(SledgeSurtr.Prefab, 1.45f);

        /* Spears */
        
        var SpearNjord = new Item(assetBundle, "SpearNjord_TW");
        SpearNjord.Configurable = Configurability.Recipe;
        SpearNjord.Crafting.Add("YmirForge_TW", 1);
        SpearNjord.RequiredItems.Add("FrozenOrb_TW", 10);
        SpearNjord.RequiredItems.Add("BorealWood_TW", 25);
        SpearNjord.RequiredItems.Add("ArcticMammothTusk_TW", 12);
        SpearNjord.RequiredItems.Add("FrozenFang_TW", 15);
        SpearNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 5);
        SpearNjord.RequiredUpgradeItems.Add("BorealWood_TW", 12);
        SpearNjord.RequiredUpgradeItems.Add("ArcticMammothTusk_TW", 6);
        SpearNjord.RequiredUpgradeItems.Add("FrozenFang_TW", 8);
        SpearNjord.CraftAmount = 1;
        // Thrown-spear projectile, registered with the bundle-name string like the throwing-axe
        // projectiles but not added to any list.
        var spearNjordProjectile = PrefabManager.RegisterPrefab("warfarefireandice", "projectile_spearnjord_TW");
        
        var SpearSurtr = new Item(assetBundle, "SpearSurtr_TW");
        SpearSurtr.Configurable = Configurability.Recipe;
        SpearSurtr.Crafting.Add("YmirForge_TW", 1);
        SpearSurtr.RequiredItems.Add("SmolderingCore_TW", 10);
        SpearSurtr.RequiredItems.Add("ScorchedWood_TW", 25);
        SpearSurtr.RequiredItems.Add("MinotaurHorn_TW", 12);
        SpearSurtr.RequiredItems.Add("AshenFang_TW", 15);
        SpearSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 5);
        SpearSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 12);
        SpearSurtr.RequiredUpgradeItems.Add("MinotaurHorn_TW", 6);
        SpearSurtr.RequiredUpgradeItems.Add("AshenFang_TW", 8);
        SpearSurtr.CraftAmount = 1;
        var spearSurtrProjectile = PrefabManager.RegisterPrefab("warfarefireandice", "projectile_spearsurtr_TW");
        
        var LanceNjord = new Item(assetBundle, "LanceNjord_TW");
        LanceNjord.Configurable = Configurability.Recipe;
        LanceNjord.Crafting.Add("YmirForge_TW", 1);
        LanceNjord.RequiredItems.Add("FrozenOrb_TW", 12);
        LanceNjord.RequiredItems.Add("BorealWood_TW", 30);
        LanceNjord.RequiredItems.Add("ArcticSerpentScale_TW", 12);
        LanceNjord.RequiredItems.Add("FrozenClaw_TW", 15);
        LanceNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 6);
        LanceNjord.RequiredUpgradeItems.Add("BorealWood_TW", 15);
        LanceNjord.RequiredUpgradeItems.Add("ArcticSerpentScale_TW", 6);
        LanceNjord.RequiredUpgradeItems.Add("FrozenClaw_TW", 8);
        LanceNjord.CraftAmount = 1;
        // A factor below 1 slows the animation: 0.85 makes primary lance attacks 15% slower, while
        // 1.1 makes the secondary 10% faster. Impale is linked to both lances by name.
        AttackSpeedSystem.RegisterMainAttacks(LanceNjord.Prefab, 0.85f);
        AttackSpeedSystem.RegisterSecondaryAttacks(LanceNjord.Prefab, 1.1f);

        var LanceSurtr = new Item(assetBundle, "LanceSurtr_TW");
        LanceSurtr.Configurable = Configurability.Recipe;
        LanceSurtr.Crafting.Add("YmirForge_TW", 1);
        LanceSurtr.RequiredItems.Add("SmolderingCore_TW", 12);
        LanceSurtr.RequiredItems.Add("ScorchedWood_TW", 30);
        LanceSurtr.RequiredItems.Add("DemonicEssence_TW", 12);
        LanceSurtr.RequiredItems.Add("AshenClaw_TW", 15);
        LanceSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 6);
        LanceSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 15);
        LanceSurtr.RequiredUpgradeItems.Add("DemonicEssence_TW", 6);
        LanceSurtr.RequiredUpgradeItems.Add("AshenClaw_TW", 8);
        LanceSurtr.CraftAmount = 1;
        AttackSpeedSystem.RegisterMainAttacks(LanceSurtr.Prefab, 0.85f);
        AttackSpeedSystem.RegisterSecondaryAttacks(LanceSurtr.Prefab, 1.1f);

        var SwordNjord = new Item(assetBundle, "SwordNjord_TW");
        SwordNjord.Configurable = Configurability.Recipe;
        SwordNjord.Crafting.Add("YmirForge_TW", 1);
        SwordNjord.RequiredItems.Add("FrozenOrb_TW", 10);
        SwordNjord.RequiredItems.Add("BorealWood_TW", 20);
        SwordNjord.RequiredItems.Add("ArcticBearPelt_TW", 12);
        SwordNjord.RequiredItems.Add("ArcticSerpentScale_TW", 15);
        SwordNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 5);
        SwordNjord.RequiredUpgradeItems.Add("BorealWood_TW", 10);
        SwordNjord.RequiredUpgradeItems.Add("ArcticBearPelt_TW", 6);
        SwordNjord.RequiredUpgradeItems.Add("ArcticSerpentScale_TW", 8);
        SwordNjord.CraftAmount = 1;
        
        var SwordSurtr = new Item(assetBundle, "SwordSurtr_TW");
        SwordSurtr.Configurable = Configurability.Recipe;
        SwordSurtr.Crafting.Add("YmirForge_TW", 1);
        SwordSurtr.RequiredItems.Add("SmolderingCore_TW", 10);
        SwordSurtr.RequiredItems.Add("ScorchedWood_TW", 20);
        SwordSurtr.RequiredItems.Add("AshenFur_TW", 12);
        SwordSurtr.RequiredItems.Add("AshenScale_TW", 15);
        SwordSurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 5);
        SwordSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 10);
        SwordSurtr.RequiredUpgradeItems.Add("AshenFur_TW", 6);
        SwordSurtr.RequiredUpgradeItems.Add("AshenScale_TW", 8);
        SwordSurtr.CraftAmount = 1;
        
        /* Shields */
        var ArcticSerpentscaleShield = new Item(assetBundle, "ShieldArcticSerpentscale_TW");
        // The shields made at station level 2 are the Njord-side ones and the Tyranium buckler;
        // the Surtr-side shields and the Flametal buckler need only level 1.
        ArcticSerpentscaleShield.Configurable = Configurability.Recipe;
        ArcticSerpentscaleShield.Crafting.Add("YmirForge_TW", 2);
        ArcticSerpentscaleShield.RequiredItems.Add("FrozenOrb_TW", 10);
        ArcticSerpentscaleShield.RequiredItems.Add("BorealWood_TW", 35);
        ArcticSerpentscaleShield.RequiredItems.Add("ArcticSerpentScale_TW", 15);
        ArcticSerpentscaleShield.RequiredItems.Add("ArcticWolfPelt_TW", 15);
        ArcticSerpentscaleShield.RequiredUpgradeItems.Add("FrozenOrb_TW", 5);
        ArcticSerpentscaleShield.RequiredUpgradeItems.Add("BorealWood_TW", 20);
        ArcticSerpentscaleShield.RequiredUpgradeItems.Add("ArcticSerpentScale_TW", 8);
        ArcticSerpentscaleShield.RequiredUpgradeItems.Add("ArcticWolfPelt_TW", 8);
        ArcticSerpentscaleShield.CraftAmount = 1;
        
        var NjordTowerShield = new Item(assetBundle, "ShieldNjordTower_TW");
        NjordTowerShield.Configurable = Configurability.Recipe;
        NjordTowerShield.Crafting.Add("YmirForge_TW", 2);
        NjordTowerShield.RequiredItems.Add("FrozenOrb_TW", 10);
        NjordTowerShield.RequiredItems.Add("BorealPineWood_TW", 40);
        NjordTowerShield.RequiredItems.Add("ArcticMammothPelt_TW", 15);
        NjordTowerShield.RequiredItems.Add("ArcticBearPelt_TW", 15);
        NjordTowerShield.RequiredUpgradeItems.Add("FrozenOrb_TW", 5);
        NjordTowerShield.RequiredUpgradeItems.Add("BorealPineWood_TW", 20);
        NjordTowerShield.RequiredUpgradeItems.Add("ArcticMammothPelt_TW", 8);
        NjordTowerShield.RequiredUpgradeItems.Add("ArcticBearPelt_TW", 9);
        NjordTowerShield.CraftAmount = 1;
        
        var SurtrTowerShield = new Item(assetBundle, "ShieldSurtrTower_TW");
        SurtrTowerShield.Configurable = Configurability.Recipe;
        SurtrTowerShield.Crafting.Add("YmirForge_TW", 1);
        SurtrTowerShield.RequiredItems.Add("SmolderingCore_TW", 10);
        SurtrTowerShield.RequiredItems.Add("ScorchedWood_TW", 40);
        SurtrTowerShield.RequiredItems.Add("AshenFur_TW", 15);
        SurtrTowerShield.RequiredItems.Add("AshenScale_TW", 15);
        SurtrTowerShield.RequiredUpgradeItems.Add("SmolderingCore_TW", 5);
        SurtrTowerShield.RequiredUpgradeItems.Add("ScorchedWood_TW", 20);
        SurtrTowerShield.RequiredUpgradeItems.Add("AshenFur_TW", 8);
        SurtrTowerShield.RequiredUpgradeItems.Add("AshenScale_TW", 9);
        SurtrTowerShield.CraftAmount = 1;
        
        var Winter_njordshield = new Item(assetBundle, "ShieldNjord_TW");
        Winter_njordshield.Configurable = Configurability.Recipe;
        Winter_njordshield.Crafting.Add("YmirForge_TW", 2);
        Winter_njordshield.RequiredItems.Add("FrozenOrb_TW", 8);
        Winter_njordshield.RequiredItems.Add("BorealPineWood_TW", 20);
        Winter_njordshield.RequiredItems.Add("ArcticWolfPelt_TW", 12);
        Winter_njordshield.RequiredItems.Add("ArcticMammothPelt_TW", 12);
        Winter_njordshield.RequiredUpgradeItems.Add("FrozenOrb_TW", 4);
        Winter_njordshield.RequiredUpgradeItems.Add("BorealPineWood_TW", 10);
        Winter_njordshield.RequiredUpgradeItems.Add("ArcticWolfPelt_TW", 6);
        Winter_njordshield.RequiredUpgradeItems.Add("ArcticMammothPelt_TW", 6);
        Winter_njordshield.CraftAmount = 1;
        
        var summer_surtrshield = new Item(assetBundle, "ShieldSurtr_TW");
        summer_surtrshield.Configurable = Configurability.Recipe;
        summer_surtrshield.Crafting.Add("YmirForge_TW", 1);
        summer_surtrshield.RequiredItems.Add("SmolderingCore_TW", 8);
        summer_surtrshield.RequiredItems.Add("ScorchedWood_TW", 20);
        summer_surtrshield.RequiredItems.Add("AshenFur_TW", 12);
        summer_surtrshield.RequiredItems.Add("DemonicEssence_TW", 12);
        summer_surtrshield.RequiredUpgradeItems.Add("SmolderingCore_TW", 4);
        summer_surtrshield.RequiredUpgradeItems.Add("ScorchedWood_TW", 10);
        summer_surtrshield.RequiredUpgradeItems.Add("AshenFur_TW", 6);
        summer_surtrshield.RequiredUpgradeItems.Add("DemonicEssence_TW", 6);
        summer_surtrshield.CraftAmount = 1;

        var TyraniumShield = new Item(assetBundle, "ShieldTyraniumBuckler_TW");
        TyraniumShield.Configurable = Configurability.Recipe;
        TyraniumShield.Crafting.Add("YmirForge_TW", 2);
        TyraniumShield.RequiredItems.Add("FrozenOrb_TW", 8);
        TyraniumShield.RequiredItems.Add("BorealWood_TW", 25);
        TyraniumShield.RequiredItems.Add("JotunnTooth_TW", 15);
        TyraniumShield.RequiredItems.Add("GlacierGland_TW", 15);
        TyraniumShield.RequiredUpgradeItems.Add("FrozenOrb_TW", 4);
        TyraniumShield.RequiredUpgradeItems.Add("BorealWood_TW", 12);
        TyraniumShield.RequiredUpgradeItems.Add("JotunnTooth_TW", 8);
        TyraniumShield.RequiredUpgradeItems.Add("GlacierGland_TW", 8);
        TyraniumShield.CraftAmount = 1;
        
        var FlametalShield = new Item(assetBundle, "ShieldFlametalBuckler_TW");
        FlametalShield.Configurable = Configurability.Recipe;
        FlametalShield.Crafting.Add("YmirForge_TW", 1);
        FlametalShield.RequiredItems.Add("SmolderingCore_TW", 8);
        FlametalShield.RequiredItems.Add("ScorchedWood_TW", 25);
        FlametalShield.RequiredItems.Add("AshenChitin_TW", 15);
        FlametalShield.RequiredItems.Add("LavaGland_TW", 15);
        FlametalShield.RequiredUpgradeItems.Add("SmolderingCore_TW", 4);
        FlametalShield.RequiredUpgradeItems.Add("ScorchedWood_TW", 12);
        FlametalShield.RequiredUpgradeItems.Add("AshenChitin_TW", 8);
        FlametalShield.RequiredUpgradeItems.Add("LavaGland_TW", 8);
        FlametalShield.CraftAmount = 1;
        
        /* Staves */
        
        var WarpikeNjord = new Item(assetBundle, "WarpikeNjord_TW");
        // Juggernaut is linked to both warpikes and to DualSpearSvigaFrekk_TW by name above; none
        // of the three registers an attack speed.
        WarpikeNjord.Configurable = Configurability.Recipe;
        WarpikeNjord.Crafting.Add("YmirForge_TW", 1);
        WarpikeNjord.RequiredItems.Add("FrozenOrb_TW", 10);
        WarpikeNjord.RequiredItems.Add("BorealWood_TW", 30);
        WarpikeNjord.RequiredItems.Add("GlacierCrystal_TW", 12);
        WarpikeNjord.RequiredItems.Add("ArcticSerpentScale_TW", 15);
        WarpikeNjord.RequiredUpgradeItems.Add("FrozenOrb_TW", 5);
        WarpikeNjord.RequiredUpgradeItems.Add("BorealWood_TW", 15);
        WarpikeNjord.RequiredUpgradeItems.Add("GlacierCrystal_TW", 6);
        WarpikeNjord.RequiredUpgradeItems.Add("ArcticSerpentScale_TW", 8);
        WarpikeNjord.CraftAmount = 1;
        
        var Warpikesurtr = new Item(assetBundle, "WarpikeSurtr_TW");
        Warpikesurtr.Configurable = Configurability.Recipe;
        Warpikesurtr.Crafting.Add("YmirForge_TW", 1);
        Warpikesurtr.RequiredItems.Add("SmolderingCore_TW", 10);
        Warpikesurtr.RequiredItems.Add("ScorchedWood_TW", 30);
        Warpikesurtr.RequiredItems.Add("VolcanicCrystal_TW", 12);
        Warpikesurtr.RequiredItems.Add("AshenClaw_TW", 15);
        Warpikesurtr.RequiredUpgradeItems.Add("SmolderingCore_TW", 5);
        Warpikesurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 15);
        Warpikesurtr.RequiredUpgradeItems.Add("VolcanicCrystal_TW", 6);
        Warpikesurtr.RequiredUpgradeItems.Add("AshenClaw_TW", 8);
        Warpikesurtr.CraftAmount = 1;
        
        var Winter_staff = new Item(assetBundle, "StaffSkrymir_TW");
        Winter_staff.Configurable = Configurability.Recipe;
        Winter_staff.Crafting.Add("YmirForge_TW", 1);
        Winter_staff.RequiredItems.Add("FrozenOrb_TW", 12);
        Winter_staff.RequiredItems.Add("ArcticMammothTusk_TW", 12);
        Winter_staff.RequiredItems.Add("BlackIce_TW", 30);
        Winter_staff.RequiredItems.Add("GlacierCrystal_TW", 30);
        Winter_staff.RequiredUpgradeItems.Add("FrozenOrb_TW", 6);
        Winter_staff.RequiredUpgradeItems.Add("ArcticMammothTusk_TW", 6);
        Winter_staff.RequiredUpgradeItems.Add("BlackIce_TW", 15);
        Winter_staff.RequiredUpgradeItems.Add("GlacierCrystal_TW", 15);
        Winter_staff.CraftAmount = 1;
        // Projectile, area, effect and sound prefabs registered by name for the frost staff.
        var skyrmir_iceball = PrefabManager.RegisterPrefab("warfarefireandice", "StaffSkyrmir_projectile_iceball_TW");
        var blizzardstaffprojectile = PrefabManager.RegisterPrefab("warfarefireandice", "projectile_blizzardstaff_TW");
        var blizzardstaffAOE = PrefabManager.RegisterPrefab(assetBundle, "spawn_blizzardstaff_TW");
        var blizzard_vfx = PrefabManager.RegisterPrefab(assetBundle, "vfx_blizzardcloudstaff_TW");
        var blizzard_circle_vfx = PrefabManager.RegisterPrefab(assetBundle, "vfx_blizzardstartstaff_TW");
        var blizzard_vfx_explo = PrefabManager.RegisterPrefab(assetBundle, "fx_blizz_expl_TW");
        var skyrmir_iceball_expl = PrefabManager.RegisterPrefab(assetBundle, "fx_iceball_expl_TW");
        var blizzard_sfx = PrefabManager.RegisterPrefab(assetBundle, "sfx_blizzloop_TW");
        var blizzard_sfx_start = PrefabManager.RegisterPrefab(assetBundle, "sfx_blizzstart_TW");
        
        var Summer_staff = new Item(assetBundle, "StaffStorm_TW");
        Summer_staff.Configurable = Configurability.Recipe;
        Summer_staff.Crafting.Add("YmirForge_TW", 1);
        Summer_staff.RequiredUpgradeItems.Add("ReginEssence_TW", 12);
        Summer_staff.RequiredUpgradeItems.Add("BlackIce_TW", 30);
        Summer_staff.RequiredUpgradeItems.Add("Thunderstone", 15);
        Summer_staff.RequiredUpgradeItems.Add("JotunnTooth_TW", 4);
        Summer_staff.CraftAmount = 1;
        var Summer_primary = PrefabManager.RegisterPrefab(assetBundle, "StaffStorm_LightningCone_AoE_TW");
        var Summer_secondary = PrefabManager.RegisterPrefab(assetBundle, "StaffStorm_NovaAOE_TW");
        var Summer_secondary_vfx = PrefabManager.RegisterPrefab(assetBundle, "fx_StaffStorm_nova_TW");
        var Summer_primary_vfx = PrefabManager.RegisterPrefab(assetBundle, "fx_StaffStorm_lightningcone_burst_TW");
        var Summer_secondary_vfx_explo = PrefabManager.RegisterPrefab(assetBundle, "vfx_StormStaff_novacast_TW");
        var Summer_primary_vfx_explo = PrefabManager.RegisterPrefab(assetBundle, "vfx_StormStaff_circle_TW");
        
        var Staffimpdemon = new Item(assetBundle, "StaffImpDemon_TW");
        Staffimpdemon.Configurable = Configurability.Recipe;
        Staffimpdemon.Crafting.Add("YmirForge_TW", 1);
        Staffimpdemon.RequiredItems.Add("SmolderingCore_TW", 10);
        Staffimpdemon.RequiredItems.Add("DemonicEssence_TW", 14);
        Staffimpdemon.RequiredItems.Add("BlackIce_TW", 30);
        Staffimpdemon.RequiredItems.Add("LavaGland_TW", 12);
        Staffimpdemon.RequiredUpgradeItems.Add("SmolderingCore_TW", 5);
        Staffimpdemon.RequiredUpgradeItems.Add("DemonicEssence_TW", 8);
        Staffimpdemon.RequiredUpgradeItems.Add("BlackIce_TW", 15);
        Staffimpdemon.RequiredUpgradeItems.Add("LavaGland_TW", 6);
        Staffimpdemon.CraftAmount = 1;
        
        // Spawn, effect, sound, projectile and ragdoll prefabs registered by name for the imp
        // staff and the creature it is named after.
        var Staffimpdemon_spawnready = PrefabManager.RegisterPrefab(assetBundle, "staff_demon_spawn_TW");
        // The true argument also adds these three to the item database, unlike every other
        // RegisterPrefab call in Awake.
        var impemonBite = PrefabManager.RegisterPrefab(assetBundle, "TWMonsterItemSummonedImp_Bite_TW", true);
        var impemonFireball = PrefabManager.RegisterPrefab(assetBundle, "TWMonsterItemSummonedImp_Fireball_TW", true);
        var impemonTaunt = PrefabManager.RegisterPrefab(assetBundle, "TWMonsterItemSummonedImp_Taunt_TW", true);
        var impemonvfx4 = PrefabManager.RegisterPrefab(assetBundle, "vfx_FireballPurpleHit_TW");
        var impValheimvfx = PrefabManager.RegisterPrefab(assetBundle, "fx_imp_pet_TW");
        var impemonvfx_summon = PrefabManager.RegisterPrefab(assetBundle, "fx_StaffSummonImp_prespawn_TW");
        var impemonvfx_summon2 = PrefabManager.RegisterPrefab(assetBundle, "fx_StaffSummonImp_spawn_TW");
        var impemonvfx_summon3 = PrefabManager.RegisterPrefab(assetBundle, "fx_StaffSummonImp_summoncircle_TW");
        var impemonsfx_summonprespawn = PrefabManager.RegisterPrefab(assetBundle, "sfx_summonimp_prespawn_TW");
        var impemonsfx_summoncast = PrefabManager.RegisterPrefab(assetBundle, "sfx_summonimp_cast_TW");
        var impemonsfx_summonspawn = PrefabManager.RegisterPrefab(assetBundle, "sfx_summonimp_spawn_TW");
        var impValheimsfx = PrefabManager.RegisterPrefab(assetBundle, "sfx_imp_pet_TW");
        var impemonprojectile = PrefabManager.RegisterPrefab(assetBundle, "summonedimp_projectile_TW");
        var impRagdoll = PrefabManager.RegisterPrefab(assetBundle, "SummonedImpRagdoll_TW");

        /* More mining stuff */
        var PickaxeNjord = new Item(assetBundle, "PickaxeNjord_TW");
        // Each pickaxe costs 10 bars plus 8 wood and 8 crystals, with upgrades at exactly half of
        // each: 5, 4 and 4.
        PickaxeNjord.Configurable = Configurability.Recipe;
        PickaxeNjord.Crafting.Add("YmirForge_TW", 1);
        PickaxeNjord.RequiredItems.Add("TyraniumBar_TW", 10);
        PickaxeNjord.RequiredItems.Add("BorealWood_TW", 8);
        PickaxeNjord.RequiredItems.Add("GlacierCrystal_TW", 8);
        PickaxeNjord.RequiredUpgradeItems.Add("TyraniumBar_TW", 5);
        PickaxeNjord.RequiredUpgradeItems.Add("BorealWood_TW", 4);
        PickaxeNjord.RequiredUpgradeItems.Add("GlacierCrystal_TW", 4);
        PickaxeNjord.CraftAmount = 1;

        var PickaxeSurtr = new Item(assetBundle, "PickaxeSurtr_TW");
        PickaxeSurtr.Configurable = Configurability.Recipe;
        PickaxeSurtr.Crafting.Add("YmirForge_TW", 1);
        PickaxeSurtr.RequiredItems.Add("Flametal", 10);
        PickaxeSurtr.RequiredItems.Add("ScorchedWood_TW", 8);
        PickaxeSurtr.RequiredItems.Add("VolcanicCrystal_TW", 8);
        PickaxeSurtr.RequiredUpgradeItems.Add("Flametal", 5);
        PickaxeSurtr.RequiredUpgradeItems.Add("ScorchedWood_TW", 4);
        PickaxeSurtr.RequiredUpgradeItems.Add("VolcanicCrystal_TW", 4);
        PickaxeSurtr.CraftAmount = 1;
        
        /* Tameable Creature */
        CreatureManager.Creature Impemon = new CreatureManager.Creature(assetBundle, "SummonedImp_TW");
        Impemon.Biome = Heightmap.Biome.None;
        Impemon.CheckSpawnInterval = 0;
        Impemon.CanHaveStars = false;
        Impemon.Maximum = 0;
        
        /* ITEMS END */
        
        var assembly = Assembly.GetExecutingAssembly();
        // PatchAll scans this assembly for [HarmonyPatch] classes, including the nested ones in
        // this class. The rock, summon and attack-speed patches therefore become active here and
        // not earlier.
        _harmony.PatchAll(assembly);
        // The watcher starts last, after every config entry has been bound.
        SetupWatcher();
    }

    /// <summary>
    /// Wraps new Item and returns it for the caller to configure like any other item. The only
    /// addition is the Jewelcrafting blacklist call.
    /// </summary>
    private static ItemManager.Item AddThrowingAxe(string assets, string prefab)
    {
        ItemManager.Item axe = new(assets, prefab);
            
        // Calling into Jewelcrafting only after IsLoaded keeps this path working when that soft
        // dependency is absent.
        if (Jewelcrafting.API.IsLoaded())
        {
            Jewelcrafting.API.BlacklistItem(axe.Prefab);
        }
        return axe;
    }

    private void OnDestroy()
    {
        // Writes the current config values back to the file when the plugin object is destroyed.
        Config.Save();
    }

    private void SetupWatcher()
    {
        // Kept in a field: a watcher that nothing references can be collected, and then no more
        // edits are reloaded.
        FileSystemWatcher watcher = _watcher = new(BepInEx.Paths.ConfigPath, ConfigFileName);
        // The same handler runs on change, creation and rename, so saving in an editor that writes
        // a new file and renames it still leads to a reload.
        watcher.Changed += ReadConfigValues;
        watcher.Created += ReadConfigValues;
        watcher.Renamed += ReadConfigValues;
        // With subdirectories included, a file of the same name in a folder below the config path
        // also raises the event; the handler then reloads the main file.
        watcher.IncludeSubdirectories = true;
        // BepInEx's SynchronizingObject makes the events run on the main thread instead of a
        // thread-pool thread, so Config.Reload and the logger calls run where the rest of the
        // plugin does.
        watcher.SynchronizingObject = ThreadingHelper.SynchronizingObject;
        watcher.EnableRaisingEvents = true;
    }

    private FileSystemWatcher? _watcher;

    private void ReadConfigValues(object sender, FileSystemEventArgs e)
    {
        // A rename away or a deletion can raise an event while the file is absent; the existence
        // check skips Reload in that case.
        if (!File.Exists(ConfigFileFullPath)) return;
        // Any exception from Reload is caught and reported as two generic error lines; the
        // exception itself is neither logged nor rethrown.
        try
        {
            WarfareFireAndIceLogger.LogDebug("ReadConfigValues called");
            Config.Reload();
        }
        catch
        {
            WarfareFireAndIceLogger.LogError($"There was an issue loading your {ConfigFileName}");
            WarfareFireAndIceLogger.LogError("Please check your config entries for spelling and format!");
        }
    }
    
    /// <summary>
    /// Binds a setting and registers it with ConfigSync in one step. For example, the lock entry's
    /// description "If on, ... server admins only." is stored as that text plus " [Synced with
    /// Server]", its acceptable values and tags are carried over, and SynchronizedConfig is set
    /// true. Passing synchronizedSetting false writes " [Not Synced with Server]" and still
    /// registers the entry with ConfigSync, only unsynchronized.
    /// </summary>
    private ConfigEntry<T> config<[UsedImplicitly] T>(string group, string name, T value, ConfigDescription description, bool synchronizedSetting = true)
    {
        ConfigDescription extendedDescription =
            new(
                description.Description +
                (synchronizedSetting ? " [Synced with Server]" : " [Not Synced with Server]"),
                description.AcceptableValues, description.Tags);
        ConfigEntry<T> configEntry = Config.Bind(group, name, value, extendedDescription);

        SyncedConfigEntry<T> syncedConfigEntry = ConfigSync.AddConfigEntry(configEntry);
        syncedConfigEntry.SynchronizedConfig = synchronizedSetting;

        return configEntry;
    }

    /// <summary>
    /// Convenience overload that wraps a plain string in a ConfigDescription with no
    /// acceptable-value range and no tags.
    /// </summary>
    private ConfigEntry<T> config<[UsedImplicitly] T>(string group, string name, T value, string description, bool synchronizedSetting = true) =>
        config(group, name, value, new ConfigDescription(description), synchronizedSetting);
    
    class ConfigurationManagerAttributes
    {
        public bool? Browsable = false;
    }
    
    /// <summary>
    /// Accepts any keyboard shortcut: Clamp returns the value unchanged and IsValid is always true.
    /// The base constructor tells BepInEx the setting holds a KeyboardShortcut.
    /// </summary>
    class AcceptableShortcuts : AcceptableValueBase
    {
        public AcceptableShortcuts() : base(typeof(KeyboardShortcut))
        {
        }

        public override object Clamp(object value) => value;
        public override bool IsValid(object value) => true;

        /// <summary>
        /// Puts every key code name into the config file's comment, so users can see which names a
        /// shortcut may use.
        /// </summary>
        public override string ToDescriptionString() =>
            "# Acceptable values: " + string.Join(", ", KeyboardShortcut.AllKeyCodes);
    }
    /// <summary>
    /// Assigned in Awake before anything reads it; null! only suppresses the nullable warning until
    /// then.
    /// </summary>
    static ConfigEntry<Toggle> _serverConfigLocked = null!;

    /// <summary>
    /// Keeps the listed mine rocks from being treated as fully mined and refills them once
    /// SECONDS_BETWEEN_MINING of game time has passed. The state lives in each rock's ZDO under a
    /// reload key that both patches share: the AllDestroyed patch writes it and the Start patch
    /// reads and clears it.
    /// </summary>
    public static class MineRocksWarfareRespawn
    {
        /// <summary>
        /// Equals 129600 seconds, measured against EnvMan.instance.m_totalSeconds, the world's game
        /// clock, not wall-clock time.
        /// </summary>
        private const int SECONDS_BETWEEN_MINING = 3600 * 36; // 36 hours
        /// <summary>
        /// Matched by exact prefab name. Rocks from outside this plugin can be listed too, as
        /// MineRock_Meteorite is.
        /// </summary>
        private static readonly HashSet<string> PREFABS =
            new()
            {
                "MineRock_Tyranium_TW", "MineRock_GlacierFragment_TW", "MineRock_VolcanicFragment_TW",
                "MineRock_Meteorite", "BlackIce_DeepNorth_TW"
            };

        /// <summary>
        /// Postfix on MineRock.AllDestroyed, so it sees and can overwrite the game's own answer.
        /// </summary>
        [HarmonyPatch(typeof(MineRock), "AllDestroyed")]
        private static class MineRock_AllDestroyed_Patch
        {
            [UsedImplicitly]
            static void Postfix(MineRock __instance, ref bool __result)
            {
                // GetPrefabName gives the instance's prefab name, so a placed copy is compared
                // against the names in PREFABS.
                string? name = Utils.GetPrefabName(__instance.gameObject);

                // Rocks not in the set keep the game's own result untouched.
                if (!MineRocksWarfareRespawn.PREFABS.Contains(name)) return;
                // A stored value of 0 means "not yet emptied". The time is stamped once every hit
                // area is destroyed, and only while it is 0, which keeps the first depletion time.
                // Stamping on every call would restart the 36-hour wait.
                if (__result && __instance.m_nview.m_zdo.GetInt("Tellarix_MR5_Reload", 0) == 0)
                    __instance.m_nview.m_zdo.Set("Tellarix_MR5_Reload", (int)EnvMan.instance.m_totalSeconds);
                // Runs whether or not every area is gone, so for listed rocks AllDestroyed always
                // reports false and the game never treats them as fully mined.
                __result = false;
            }
        }

        /// <summary>
        /// Refilling happens only here, when a rock's Start runs as it is instantiated. A rock that
        /// stays loaded past the 36 hours therefore refills only the next time it is loaded.
        /// </summary>
        [HarmonyPatch(typeof(MineRock), "Start")]
        private static class MineRock_Start_Patch
        {
            [UsedImplicitly]
            static void Postfix(MineRock __instance)
            {
                ZNetView? zNetView = __instance.GetComponent<ZNetView>();
                // A missing view or one without a valid ZDO leaves nothing to read, so the rock is
                // left as it is.
                if (!zNetView || !zNetView.IsValid()) return;
                int timer = zNetView.m_zdo.GetInt("Tellarix_MR5_Reload", 0);
                // 0 means the rock has not been emptied since its last refill, so there is nothing
                // to restore.
                if (timer == 0) return;
                int secondsNow = (int)EnvMan.instance.m_totalSeconds;

                // Example: emptied at game second 50000. On a load at 150000 the difference is
                // 100000, below 129600, so it stays empty; on a load at 180000 the difference is
                // 130000 and it refills.
                if (secondsNow - timer < MineRocksWarfareRespawn.SECONDS_BETWEEN_MINING) return;
                
                // Writes one key per hit area, Health0, Health1 and so on, each set to the value
                // GetHealth returns.
                for (int index = 0; index < __instance.m_hitAreas.Length; ++index)
                {
                    string key = "Health" + index.ToString();
                    zNetView.m_zdo.Set(key, __instance.GetHealth());
                }

                // Clearing the stamp back to 0 lets the AllDestroyed patch record a fresh time on
                // the next depletion.
                zNetView.m_zdo.Set("Tellarix_MR5_Reload", 0);
                zNetView.m_zdo.Set(ZDOVars.s_health, "");
            }
        }
    }
    
    /// <summary>
    /// Replaces the text shown when summons are unsummoned for exceeding the maximum. The patch
    /// does not check the creature type, so any Tameable that reaches this message gets the
    /// replacement.
    /// </summary>
    [UsedImplicitly]
    [HarmonyPatch(typeof(Tameable), nameof(Tameable.UnsummonMaxInstances))]
    private static class Tameable_UnsummonMaxInstances_Patch
    {
        /// <summary>
        /// Returns an empty string for a null or destroyed Tameable. Otherwise it localizes
        /// $staffimp_maxsummon with the creature's m_name as the argument.
        /// </summary>
        private static string Replacer(Tameable tame) => !tame ? "" : Localization.instance.Localize("$staffimp_maxsummon", tame.m_character.m_name);
        [UsedImplicitly]
        private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> code)
        {
            CodeMatcher codeMatcher = new(code);

            // Only the first load of this key is matched; any later load keeps the original text.
            codeMatcher.MatchStartForward(new CodeMatch(OpCodes.Ldstr, "$hud_maxsummonsreached"));

            // If the method no longer loads this string, it is returned unchanged instead of being
            // patched incorrectly.
            if (!codeMatcher.IsValid)
                return codeMatcher.InstructionEnumeration();

            // Overwrites the ldstr in place with ldarg.0, which pushes the Tameable the method
            // runs on. The call inserted next consumes it and leaves the replacement string where
            // the key was, so the stack shape seen by the following code stays the same.
            codeMatcher.SetAndAdvance(OpCodes.Ldarg_0, null);
            codeMatcher.Insert(new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(Tameable_UnsummonMaxInstances_Patch), nameof(Replacer))));

            return codeMatcher.InstructionEnumeration();
        }
    }

    [UsedImplicitly]
    [HarmonyPatch(typeof(MineRock), "RPC_Hit")]
    private static class MineRock_RPC_Hit_Patch
    {
        [UsedImplicitly]
        private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> code)
        {
            CodeMatcher codeMatcher = new(code);

            // Matches only by opcode: a string load, ldarg.0, a field-address load and three calls
            // in a row. The first such run in the method is the one taken.
            codeMatcher.MatchStartForward(
                                     new CodeMatch(OpCodes.Ldstr),
                                     new CodeMatch(OpCodes.Ldarg_0),
                                     new CodeMatch(OpCodes.Ldflda),
                                     new CodeMatch(OpCodes.Call),
                                     new CodeMatch(OpCodes.Call),
                                     new CodeMatch(OpCodes.Call));
            // With no match the method is left as compiled.
            if (codeMatcher.IsInvalid)
                return codeMatcher.InstructionEnumeration();
            
            // Each of the six instructions is overwritten in place with Nop rather than removed,
            // so labels and exception blocks attached to them stay put. For the method to remain
            // valid, the six must leave the evaluation stack as they found it.
            codeMatcher.SetAndAdvance(OpCodes.Nop, null).SetAndAdvance(OpCodes.Nop, null)
                .SetAndAdvance(OpCodes.Nop, null).SetAndAdvance(OpCodes.Nop, null)
                .SetAndAdvance(OpCodes.Nop, null).SetAndAdvance(OpCodes.Nop, null);

            return codeMatcher.InstructionEnumeration();
        }
    }

    /// <summary>
    /// Applies the same six-instruction blanking to MineRock5.DamageArea. The two transpilers are
    /// independent, so one can match while the other does not.
    /// </summary>
    [UsedImplicitly]
    [HarmonyPatch(typeof(MineRock5), "DamageArea")]
    private static class MineRock5_DamageArea_Patch
    {
        [UsedImplicitly]
        private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> code)
        {
            CodeMatcher codeMatcher = new(code);

            codeMatcher.MatchStartForward(
                                     new CodeMatch(OpCodes.Ldstr),
                                     new CodeMatch(OpCodes.Ldarg_0),
                                     new CodeMatch(OpCodes.Ldflda),
                                     new CodeMatch(OpCodes.Call),
                                     new CodeMatch(OpCodes.Call),
                                     new CodeMatch(OpCodes.Call));

            if (codeMatcher.IsInvalid)
                return codeMatcher.InstructionEnumeration();

            codeMatcher.SetAndAdvance(OpCodes.Nop, null).SetAndAdvance(OpCodes.Nop, null)
                .SetAndAdvance(OpCodes.Nop, null).SetAndAdvance(OpCodes.Nop, null)
                .SetAndAdvance(OpCodes.Nop, null).SetAndAdvance(OpCodes.Nop, null);

            return codeMatcher.InstructionEnumeration();
        }
    }

    /// <summary>
    /// Holds the per-weapon speed tables that Awake fills, and a Prefix on
    /// CharacterAnimEvent.CustomFixedUpdate that applies them every fixed update while an attack
    /// runs.
    /// </summary>
    [HarmonyPatch(typeof(CharacterAnimEvent), nameof(CharacterAnimEvent.CustomFixedUpdate))]
    private static class AttackSpeedSystem
    {
        /// <summary>
        /// Keyed by the prefab's name. Registering the same prefab again replaces its earlier
        /// factor rather than adding a second one.
        /// </summary>
        public static void RegisterMainAttacks(GameObject item, float speed) => _data_Main[item.name] = speed;
        public static void RegisterSecondaryAttacks(GameObject item, float speed) => _data_Secondary[item.name] = speed;

        private static readonly Dictionary<string, float> _data_Main = new();
        private static readonly Dictionary<string, float> _data_Secondary = new();

        /// <summary>
        /// Runs before CustomFixedUpdate for every character's animation component. The first check
        /// narrows it to the local player, and it also returns when no local player exists.
        /// </summary>
        private static void Prefix(CharacterAnimEvent __instance)
        {
            Player? player = Player.m_localPlayer;
            if (player != __instance.m_character) return;
            if (!player.InAttack()) return;
            // The weapon is identified by its drop prefab, whose name is what registration stored.
            // An item without a drop prefab yields null, and then neither branch runs.
            GameObject? weapon = player.GetCurrentWeapon()?.m_dropPrefab;
            // The table is chosen by attack kind. BattleaxeNjord_TW gets 1.4 in a primary attack
            // and 1.3 in a secondary. A weapon registered only for primary attacks, such as
            // BattlehammerNjord_TW, matches neither branch during its secondary attack. This code
            // only ever sets the speed and never restores it.
            if (weapon && _data_Main.TryGetValue(weapon.name, out float speed) &&
                !player.m_currentAttackIsSecondary)
                __instance.m_animator.speed = speed;
            else if (weapon && _data_Secondary.TryGetValue(weapon.name, out speed) &&
                     player.m_currentAttackIsSecondary)
                __instance.m_animator.speed = speed;
        }
    }
}
}
