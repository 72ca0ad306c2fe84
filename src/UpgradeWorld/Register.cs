/*
 * Records console commands that each replay a fixed list of other terminal commands, and creates
 * them after every Terminal.InitTerminal, but only while the plugin with the upgrade_world GUID is
 * loaded.
 */
using System.Collections.Generic;
using HarmonyLib;
using BepInEx;
using BepInEx.Bootstrap;

namespace UpgradeWorld;

[HarmonyPatch(typeof(Terminal), nameof(Terminal.InitTerminal))]
public static class Upgrade
{
	public const string GUID = "upgrade_world";

	private static List<Register> registers = [];

	static void Postfix() => registers.ForEach((r) => r.AddCommand());

	public static void Register(string name, string description, params string[] commands)
	{
		// Without that plugin the registration is dropped for good; it is not retried later.
		if (!Chainloader.PluginInfos.ContainsKey(GUID))
			return;

		registers.Add(new()
		{
			name = name,
			description = description,
			commands = commands
		});
	}
}

public class Register
{
	public string name = "",
		description = "";
	public string[] commands = [];
	
	public void AddCommand() => new Terminal.ConsoleCommand(name, description, (args) =>
	{
		foreach (var command in commands)
			args.Context.TryRunCommand(command);
	});
}
