/*
 * Checks that the plugin loaded fully: Awake reached its end, and each Harmony patch class in the
 * plugin's assembly resolves to a real method that carries a patch owned by the plugin's Harmony
 * id.
 */
using System.Linq;
using System.Reflection;
using HarmonyLib;
using WarfareFireAndIce;
using Xunit;

[Collection("game")]
public class StartTests(GameFixture game)
{
    [Fact]
    public void AwakeRunsToItsEndAndEveryPatchClassIsApplied()
    {
        // The watcher is set up by Awake's last line.
        Assert.NotNull(typeof(WarfareFireAndIcePlugin).GetField("_watcher", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(game.Plugin));
        Assembly plugin = typeof(WarfareFireAndIcePlugin).Assembly;
        var patchClasses = plugin.GetTypes().Where(t => t.GetCustomAttributes<HarmonyPatch>().Any()).ToList();
        Assert.True(patchClasses.Count > 40);
        foreach (var type in patchClasses)
        {
            // Merges the class's attributes into one target: type, name and argument types.
            HarmonyMethod target = HarmonyMethodExtensions.GetMergedFromType(type);
            MethodBase method = AccessTools.Method(target.declaringType, target.methodName, target.argumentTypes);
            Assert.True(method != null, type.FullName);
            // GetPatchInfo gives null for an unpatched method, so the empty array makes the check
            // fail cleanly.
            Assert.Contains("Tellarix.WarfareFireAndIce", Harmony.GetPatchInfo(method)?.Owners ?? []);
        }
    }
}
