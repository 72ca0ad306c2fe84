/*
 * Checks the plugin's configuration and its UpgradeWorld commands through the shared game fixture.
 * The tests read the plugin's private statics by reflection and edit the config file on disk,
 * waiting for each reload. They restore the file in finally blocks, so later tests in the
 * collection start from the shipped text.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using ServerSync;
using UnityEngine;
using UpgradeWorld;
using WarfareFireAndIce;
using Xunit;
using static GameFixture;

[Collection("game")]
public class ConfigTests(GameFixture game)
{
    /// <summary>
    /// A renamed or missing field makes GetField return null, so the test fails with a
    /// NullReferenceException rather than a failed assertion.
    /// </summary>
    private static T PluginStatic<T>(string field) =>
        (T)typeof(WarfareFireAndIcePlugin).GetField(field, BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;

    private static ConfigEntry<WarfareFireAndIcePlugin.Toggle> Lock => PluginStatic<ConfigEntry<WarfareFireAndIcePlugin.Toggle>>("_serverConfigLocked");

    [Fact]
    public void TheLockEntryIsInTheConfigFileAndServerSync()
    {
        string path = Path.Combine(Paths.ConfigPath, "Tellarix.WarfareFireAndIce.cfg");
        Assert.Equal(path, game.Plugin.Config.ConfigFilePath);
        string text = File.ReadAllText(path);
        Assert.Contains("[1 - General]", text);
        Assert.Contains("## If on, the configuration is locked and can be changed by server admins only. [Synced with Server]", text);
        Assert.Contains("Lock Configuration = On", text);
        ConfigSync sync = PluginStatic<ConfigSync>("ConfigSync");
        Assert.Same(Lock, sync.LockingConfigEntry);
        // SyncedEntries holds plain objects, so the entry is matched by its generic type and by
        // reference to the lock entry.
        Assert.Contains(sync.SyncedEntries, e => e is SyncedConfigEntry<WarfareFireAndIcePlugin.Toggle> s && s.SourceConfig == Lock && s.SynchronizedConfig);
    }

    [Fact]
    public void EditsReloadABadEditIsLoggedAndDestroyingSaves()
    {
        string path = game.Plugin.Config.ConfigFilePath;
        string text = File.ReadAllText(path);
        // The watcher must outlive a collection.
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        try
        {
            ReplaceFile(path, text.Replace("Lock Configuration = On", "Lock Configuration = Off"));
            Assert.True(WaitFor(() => Lock.Value == WarfareFireAndIcePlugin.Toggle.Off));

            string log = Capture(() =>
            {
                ReplaceFile(path, text.Replace("Lock Configuration = On", "Lock Configuration = Sideways"));
                // Its result is ignored: no condition marks a rejected file, so the call only lets
                // the reload of the bad value happen inside Capture.
                WaitFor(() => false);
            });
            Assert.Contains("There was an issue loading your Tellarix.WarfareFireAndIce.cfg", log);
            Assert.Contains("Please check your config entries for spelling and format!", log);
            // The rejected value leaves Off in place, not the On that the file held before the
            // first edit.
            Assert.Equal(WarfareFireAndIcePlugin.Toggle.Off, Lock.Value);

            ReplaceFile(path, text);
            Assert.True(WaitFor(() => Lock.Value == WarfareFireAndIcePlugin.Toggle.On));

            // With saving on set turned off, the new value stays in memory, so only the write on
            // destroy can put Off into the file.
            game.Plugin.Config.SaveOnConfigSet = false;
            Lock.Value = WarfareFireAndIcePlugin.Toggle.Off;
            Assert.Contains("Lock Configuration = On", File.ReadAllText(path));
            // The file is checked right after this call, which relies on Destroy running OnDestroy
            // at once.
            Object.Destroy(game.Plugin);
            Assert.Contains("Lock Configuration = Off", File.ReadAllText(path));
        }
        finally
        {
            game.Plugin.Config.SaveOnConfigSet = true;
            ReplaceFile(path, text);
            Assert.True(WaitFor(() => Lock.Value == WarfareFireAndIcePlugin.Toggle.On));
        }
    }

    [Fact]
    public void UpgradeWorldCommandsRunTheirCommandsInOrder()
    {
        List<string> ran = new();
        new Terminal.ConsoleCommand("a", "", _ => ran.Add("a"));
        new Terminal.ConsoleCommand("b", "", _ => ran.Add("b"));
        Terminal terminal = new GameObject("Console").AddComponent<Terminal>();

        // Upgrade World is not listed in PluginInfos yet, so this command must never reach
        // Terminal.commands.
        Upgrade.Register("wfi_skipped", "no upgrade_world", "a");
        Chainloader.PluginInfos[Upgrade.GUID] = new PluginInfo { Metadata = new BepInPlugin(Upgrade.GUID, "Upgrade World", "1.0.0") };
        try
        {
            Upgrade.Register("wfi_upgrade", "description", "b", "a");
            Terminal.InitTerminal();
        }
        finally
        {
            Chainloader.PluginInfos.Remove(Upgrade.GUID);
        }
        Assert.False(Terminal.commands.ContainsKey("wfi_skipped"));
        Assert.True(terminal.TryRunCommand("wfi_upgrade"));
        // The steps run in the order given to Register, b before a, not in the order the commands
        // were created.
        Assert.Equal(new[] { "b", "a" }, ran);
    }
}
