// Stand-in for the game's item database, prefab scene, network objects, crafting, mine rocks,
// console and localization: as plain as lets the plugin run and its effects be seen. No network: an
// RPC reaches the handler registered on the same ZNetView.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;

public static class StringExtensionMethods
{
    /// <summary>A hash that is the same in every run (32-bit FNV-1a of the UTF-16 code units).</summary>
    public static int GetStableHashCode(this string str)
    {
        unchecked
        {
            uint hash = 2166136261;
            foreach (char c in str) hash = (hash ^ c) * 16777619;
            return (int)hash;
        }
    }
}

public static class Utils
{
    /// <summary>The object's name without the "(Clone)" that instantiating adds.</summary>
    public static string GetPrefabName(GameObject gameObject)
    {
        string name = gameObject.name;
        int clone = name.IndexOf("(Clone)", StringComparison.Ordinal);
        return clone < 0 ? name : name[..clone];
    }
}

public static class ZDOVars
{
    public static readonly int s_health = "health".GetStableHashCode();
}

/// <summary>A networked object's data: values by name hash.</summary>
public class ZDO
{
    private readonly Dictionary<int, int> ints = new();
    private readonly Dictionary<int, float> floats = new();
    private readonly Dictionary<int, string> strings = new();

    public int GetInt(string name, int defaultValue = 0) => GetInt(name.GetStableHashCode(), defaultValue);
    public int GetInt(int hash, int defaultValue = 0) => ints.TryGetValue(hash, out int v) ? v : defaultValue;
    public float GetFloat(string name, float defaultValue = 0f) => GetFloat(name.GetStableHashCode(), defaultValue);
    public float GetFloat(int hash, float defaultValue = 0f) => floats.TryGetValue(hash, out float v) ? v : defaultValue;
    public void Set(string name, int value) => Set(name.GetStableHashCode(), value);
    public void Set(int hash, int value) => ints[hash] = value;
    public void Set(string name, float value) => Set(name.GetStableHashCode(), value);
    public void Set(int hash, float value) => floats[hash] = value;
    public void Set(string name, string value) => Set(name.GetStableHashCode(), value);
    public void Set(int hash, string value) => strings[hash] = value;
}

public class ZNetView : MonoBehaviour
{
    /// <summary>Set before creating an object to load it on the ZDO it had, as the game does.</summary>
    public static ZDO? m_initZDO;
    public ZDO? m_zdo;
    private readonly Dictionary<int, Delegate> m_functions = new();

    private void Awake()
    {
        m_zdo = m_initZDO ?? new ZDO();
        m_initZDO = null;
    }

    public bool IsValid() => m_zdo != null;

    public void Register<T>(string name, Action<long, T> f) => m_functions[name.GetStableHashCode()] = f;
    public void Register<T, U>(string name, Action<long, T, U> f) => m_functions[name.GetStableHashCode()] = f;

    /// <summary>Invokes the handler registered under that name with the sender id 0.</summary>
    public void InvokeRPC(string method, params object[] parameters)
    {
        if (m_functions.TryGetValue(method.GetStableHashCode(), out Delegate? f))
            f.DynamicInvoke(new object[] { 0L }.Concat(parameters).ToArray());
    }
}

public class ItemDrop : MonoBehaviour
{
    public class ItemData
    {
        public class SharedData
        {
            public string m_name = "";
            public float m_blockPower;
            public PieceTable? m_buildPieces;
        }

        public SharedData m_shared = new();
        public GameObject? m_dropPrefab;

        /// <summary>
        /// The skillFactor argument is ignored, and the shared block power comes back unchanged,
        /// unlike the game, which scales block power with the item's quality and the skill factor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetBlockPower(float skillFactor) => m_shared.m_blockPower;
    }

    public ItemData m_itemData = new();

    private void Awake()
    {
        m_itemData.m_dropPrefab ??= gameObject;
    }
}

public class PieceTable : MonoBehaviour
{
    public List<GameObject> m_pieces = new();
}

public class CraftingStation : MonoBehaviour
{
    public string m_name = "";
}

public class Piece : MonoBehaviour
{
    public class Requirement
    {
        public ItemDrop m_resItem = null!;
        public int m_amount = 1;
        public int m_amountPerLevel = 1;
        public bool m_recover = true;
    }

    public string m_name = "";
    public string m_category = "";
    public CraftingStation? m_craftingStation;
    public Requirement[] m_resources = new Requirement[0];
}

public class Recipe : ScriptableObject
{
    public ItemDrop m_item = null!;
    public int m_amount = 1;
    public bool m_enabled = true;
    public CraftingStation? m_craftingStation;
    public int m_minStationLevel = 1;
    public Piece.Requirement[] m_resources = new Piece.Requirement[0];
}

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance = null!;
    public List<GameObject> m_items = new();
    public List<Recipe> m_recipes = new();
    public List<StatusEffect> m_StatusEffects = new();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        instance = this;
    }

    /// <summary>Takes over another database's items, recipes and status effects.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyOtherDB(ObjectDB other)
    {
        m_items = other.m_items.ToList();
        m_recipes = other.m_recipes.ToList();
        m_StatusEffects = other.m_StatusEffects.ToList();
    }

    public GameObject? GetItemPrefab(string name) => m_items.FirstOrDefault(i => i && i.name == name);

    public Recipe? GetRecipe(ItemDrop.ItemData item) =>
        m_recipes.FirstOrDefault(r => r.m_item && r.m_item.m_itemData.m_dropPrefab == item.m_dropPrefab);

    public StatusEffect? GetStatusEffect(int nameHash) => m_StatusEffects.FirstOrDefault(se => se.NameHash() == nameHash);
}

public class ZNetScene : MonoBehaviour
{
    public static ZNetScene instance = null!;
    public List<GameObject> m_prefabs = new();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        instance = this;
    }

    public GameObject? GetPrefab(string name) => m_prefabs.FirstOrDefault(p => p && p.name == name);
}

public class EnvMan : MonoBehaviour
{
    public static EnvMan instance = null!;
    /// <summary>The game time in seconds.</summary>
    public double m_totalSeconds;

    /// <summary>
    /// Nothing here advances m_totalSeconds. It keeps whatever value callers set, unlike the game,
    /// whose clock moves on by itself.
    /// </summary>
    private void Awake() => instance = this;
}

public class FejdStartup : MonoBehaviour
{
    /// <summary>The start menu; the game comes back here when a session ends.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        Debug.Log("Start menu");
    }
}

public static class Heightmap
{
    [Flags]
    public enum Biome
    {
        None = 0,
        Meadows = 1,
        BlackForest = 8,
    }
}

/// <summary>A rock mined in hit areas; each area's health is kept in the rock's ZDO.</summary>
public class MineRock : MonoBehaviour
{
    public float m_health = 2f;
    public GameObject[] m_hitAreas = new GameObject[1];
    public ZNetView m_nview = null!;

    private void Awake()
    {
        m_nview = GetComponent<ZNetView>() ?? gameObject.AddComponent<ZNetView>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start()
    {
        m_nview.Register<HitData, int>("Hit", RPC_Hit);
    }

    public float GetHealth() => m_health;

    public float GetAreaHealth(int index) => m_nview.m_zdo!.GetFloat("Health" + index, m_health);

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RPC_Hit(long sender, HitData hit, int hitAreaIndex)
    {
        Debug.Log("Mine rock hit, area health " + m_health.ToString());
        float health = GetAreaHealth(hitAreaIndex) - hit.GetTotalDamage();
        m_nview.m_zdo!.Set("Health" + hitAreaIndex, health);
        if (health <= 0f && AllDestroyed()) Destroy(gameObject);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool AllDestroyed()
    {
        for (int index = 0; index < m_hitAreas.Length; ++index)
            if (GetAreaHealth(index) > 0f) return false;
        return true;
    }
}

/// <summary>A large rock of many areas, each with its own health.</summary>
public class MineRock5 : MonoBehaviour
{
    public float m_health = 2f;
    public float[] m_areaHealth = new float[1];

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool DamageArea(int hitAreaIndex, HitData hit)
    {
        Debug.Log("Mine rock area hit, area health " + m_health.ToString());
        m_areaHealth[hitAreaIndex] -= hit.GetTotalDamage();
        return m_areaHealth[hitAreaIndex] <= 0f;
    }
}

public class Tameable : MonoBehaviour
{
    public Character m_character = null!;

    private void Awake() => m_character = GetComponent<Character>()!;

    /// <summary>Called when the player summons past the maximum: the oldest summons go, and the player is told.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnsummonMaxInstances(int maxInstances)
    {
        // This stub only sends the max-summons message. No summon is removed, even though the
        // summary above says the oldest ones go.
        Player.m_localPlayer?.Message("$hud_maxsummonsreached");
    }
}

public class CharacterAnimEvent : MonoBehaviour
{
    public Character m_character = null!;
    public Animator m_animator = null!;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CustomFixedUpdate(float fixedDeltaTime)
    {
        // Beyond this check the stub does nothing, so no animation events are processed.
        if (!m_character) return;
    }
}

public class Localization
{
    private static Localization? s_instance;
    private readonly Dictionary<string, string> m_translations = new();

    public static Localization instance => s_instance ??= new Localization();

    public void AddWord(string key, string value) => m_translations[key] = value;

    /// <summary>Replaces each $key with its translation, then $1, $2 … with the words, localized too.</summary>
    public string Localize(string text, params string[] words)
    {
        string result = Regex.Replace(text, @"\$([A-Za-z_][\w]*)", m => m_translations.TryGetValue(m.Groups[1].Value, out string? t) ? t : m.Value);
        for (int i = 0; i < words.Length; i++) result = result.Replace("$" + (i + 1), Localize(words[i]));
        return result;
    }
}

public class Terminal : MonoBehaviour
{
    public delegate void ConsoleEvent(ConsoleEventArgs args);

    public class ConsoleEventArgs
    {
        public string[] Args = new string[0];
        public Terminal Context = null!;
    }

    public class ConsoleCommand
    {
        public readonly string Command;
        public readonly string Description;
        private readonly ConsoleEvent action;

        /// <summary>Registers the command with the console.</summary>
        public ConsoleCommand(string command, string description, ConsoleEvent action)
        {
            Command = command.ToLowerInvariant();
            Description = description;
            this.action = action;
            commands[Command] = this;
        }

        public void RunAction(ConsoleEventArgs args) => action(args);
    }

    public static readonly Dictionary<string, ConsoleCommand> commands = new();

    private void Awake() => InitTerminal();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void InitTerminal()
    {
        new ConsoleCommand("help", "Lists the commands", args =>
        {
            foreach (ConsoleCommand c in commands.Values) Debug.Log(c.Command + " - " + c.Description);
        });
    }

    public bool TryRunCommand(string text, bool silentFail = false, bool skipAllowedCheck = false)
    {
        string[] args = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (args.Length == 0 || !commands.TryGetValue(args[0].ToLowerInvariant(), out ConsoleCommand? command))
        {
            if (!silentFail) Debug.Log("Unknown command: " + text);
            return false;
        }
        command.RunAction(new ConsoleEventArgs { Args = args, Context = this });
        return true;
    }
}
