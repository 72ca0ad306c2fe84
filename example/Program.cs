// Starts the plugin and the game, then prints what the game holds from the plugin.
using System;
using System.IO;
using System.Linq;
using BepInEx;
using HarmonyLib;

// Loads the plugin with its BepInEx folder taken from the first argument, else ./BepInEx under the
// working directory, builds the game's objects, then prints the plugin's metadata, every recipe,
// the Hammer's and Cultivator's pieces, the status effects, each Harmony-patched method with its
// patch owners, and the config path.
string root = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "BepInEx");
BaseUnityPlugin plugin = Host.LoadPlugin(root);
// Runs after LoadPlugin, so whatever the plugin's Awake sets up is in place when ObjectDB and
// ZNetScene wake.
Host.StartGame();

// Gives "name amount" per requirement, adding the per-level amount only when positive: Wood 10
// with 2 per level gives "Wood 10 (+2/level)".
string Costs(Piece.Requirement[] resources) =>
    string.Join(", ", resources.Select(r => $"{r.m_resItem.name} {r.m_amount}" + (r.m_amountPerLevel > 0 ? $" (+{r.m_amountPerLevel}/level)" : "")));

BepInPlugin metadata = BepInEx.Bootstrap.Chainloader.PluginInfos.Values.Single(p => p.Instance == plugin).Metadata;
Console.WriteLine($"\nPlugin loaded: {metadata.Name} {metadata.Version} ({metadata.GUID})");
Console.WriteLine($"\nItems and recipes ({ObjectDB.instance.m_recipes.Count} recipes):");
foreach (Recipe r in ObjectDB.instance.m_recipes)
    Console.WriteLine($"  {r.m_item.name} x{r.m_amount} at {(r.m_craftingStation ? r.m_craftingStation!.name : "hand")} level {r.m_minStationLevel}: {Costs(r.m_resources)}");
foreach (string tool in new[] { "Hammer", "Cultivator" })
{
    PieceTable table = ObjectDB.instance.GetItemPrefab(tool)!.GetComponent<ItemDrop>()!.m_itemData.m_shared.m_buildPieces!;
    Console.WriteLine($"\nPieces in the {tool}'s table:");
    foreach (Piece p in table.m_pieces.Select(p => p.GetComponent<Piece>()!))
        Console.WriteLine($"  {p.name} [{p.m_category}] at {(p.m_craftingStation ? p.m_craftingStation!.name : "none")}: {Costs(p.m_resources)}");
}
Console.WriteLine($"\nStatus effects: {string.Join(", ", ObjectDB.instance.m_StatusEffects.Select(se => se.name))}");
Console.WriteLine("\nPatched methods:");
foreach (var method in Harmony.GetAllPatchedMethods())
{
    Patches info = Harmony.GetPatchInfo(method);
    Console.WriteLine($"  {method.DeclaringType?.FullName}.{method.Name} by {string.Join(", ", info.Owners)}");
}
Console.WriteLine($"\nConfig file: {plugin.Config.ConfigFilePath}");
