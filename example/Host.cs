// The host's part: it starts the plugin as the loader does, then the game's objects as the game
// does. The tests start the game through this same class.
using System;
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using UnityEngine;
using WarfareFireAndIce;

public static class Host
{
    /// <summary>The game's own prefabs that the plugin names.</summary>
    public static readonly string[] GameItems = { "Amber", "Wood", "Feathers", "Flametal", "YmirRemains", "Thunderstone" };

    /// <summary>As the loader does: sets the BepInEx folder, lists the plugin and adds it to a GameObject, so that Awake runs.</summary>
    public static BaseUnityPlugin LoadPlugin(string bepInExRoot)
    {
        Paths.SetBepInExRoot(bepInExRoot);
        Type type = typeof(WarfareFireAndIcePlugin);
        PluginInfo info = new() { Metadata = type.GetCustomAttribute<BepInPlugin>()! };
        Chainloader.PluginInfos[info.Metadata.GUID] = info;
        GameObject manager = new("BepInEx_Manager");
        info.Instance = (BaseUnityPlugin)manager.AddComponent(type);
        return info.Instance;
    }

    /// <summary>
    /// As the game does: the start menu, then the world's objects with the game's prefabs (and
    /// those other loaded plugins add), then the local player.
    /// </summary>
    public static Player StartGame(params GameObject[] otherPluginItems)
    {
        new GameObject("_GameMain").AddComponent<FejdStartup>();
        new GameObject("_EnvMan").AddComponent<EnvMan>();

        GameObject hammer = Prefab("Hammer", typeof(ItemDrop));
        hammer.GetComponent<ItemDrop>()!.m_itemData.m_shared.m_buildPieces = Prefab("_HammerPieceTable", typeof(PieceTable)).GetComponent<PieceTable>();
        GameObject cultivator = Prefab("Cultivator", typeof(ItemDrop));
        cultivator.GetComponent<ItemDrop>()!.m_itemData.m_shared.m_buildPieces = Prefab("_CultivatorPieceTable", typeof(PieceTable)).GetComponent<PieceTable>();
        GameObject forge = Prefab("forge", typeof(Piece), typeof(CraftingStation));
        GameObject workbench = Prefab("piece_workbench", typeof(Piece), typeof(CraftingStation));

        GameObject scene = new("_ZNetScene");
        scene.SetActive(false);
        ZNetScene zNetScene = scene.AddComponent<ZNetScene>();
        GameObject db = new("_ObjectDB");
        db.SetActive(false);
        ObjectDB objectDB = db.AddComponent<ObjectDB>();
        foreach (string name in GameItems) objectDB.m_items.Add(Prefab(name, typeof(ItemDrop)));
        objectDB.m_items.AddRange(new[] { hammer, cultivator });
        objectDB.m_items.AddRange(otherPluginItems);
        zNetScene.m_prefabs.AddRange(objectDB.m_items);
        zNetScene.m_prefabs.AddRange(new[] { forge, workbench });
        scene.SetActive(true);
        db.SetActive(true);

        new GameObject("_Terminal").AddComponent<Terminal>();
        Player player = new GameObject("Player").AddComponent<Player>();
        Player.m_localPlayer = player;
        player.OnSpawned();
        return player;
    }

    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject prefab = new(name);
        foreach (Type component in components) prefab.AddComponent(component);
        return prefab;
    }
}
