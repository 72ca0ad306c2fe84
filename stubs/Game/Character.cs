// Stand-in for the game's characters, hits and status effects: hits apply damage through damage
// modifiers, status effects live, tick and expire on their character's SEMan.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Character : MonoBehaviour
{
    public string m_name = "";
    /// <summary>The character's maximum health; the current health is kept in its ZDO.</summary>
    public float m_health = 100f;
    public HitData.DamageModifiers m_damageModifiers;
    public ZNetView m_nview = null!;
    public SEMan m_seman = null!;
    /// <summary>How many times the character was staggered.</summary>
    public int m_staggerCount;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        m_nview = GetComponent<ZNetView>() ?? gameObject.AddComponent<ZNetView>();
        m_seman = new SEMan(this, m_nview);
    }

    /// <summary>
    /// Applies the hit: the character's damage modifiers and those its status effects set, then
    /// the effects see the hit, then the damage comes off the health.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Damage(HitData hit)
    {
        if (!m_nview.IsValid()) return;
        HitData.DamageModifiers modifiers = m_damageModifiers;
        m_seman.ModifyDamageMods(ref modifiers);
        hit.ApplyResistance(modifiers);
        m_seman.OnDamaged(hit, hit.GetAttacker());
        SetHealth(GetHealth() - hit.GetTotalDamage());
    }

    public float GetMaxHealth() => m_health;
    public float GetHealth() => m_nview.m_zdo!.GetFloat(ZDOVars.s_health, GetMaxHealth());
    public void SetHealth(float health) => m_nview.m_zdo!.Set(ZDOVars.s_health, Mathf.Clamp(health, 0f, GetMaxHealth()));
    /// <summary>
    /// The showText argument is ignored and no heal text appears, unlike the game, which shows
    /// floating heal text when showText is true.
    /// </summary>
    public void Heal(float hp, bool showText = true) => SetHealth(GetHealth() + hp);

    /// <summary>
    /// Stagger here only counts calls in m_staggerCount. No stagger animation plays, and the force
    /// direction is ignored.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Stagger(Vector3 forceDirection) => m_staggerCount++;

    public SEMan GetSEMan() => m_seman;
}

public class Attack
{
    public ItemDrop.ItemData? m_weapon;
}

public class Player : Character
{
    public static Player? m_localPlayer;
    public Attack? m_currentAttack;
    public bool m_currentAttackIsSecondary;
    public float m_maxStamina = 100f;
    public float m_stamina;

    public bool InAttack() => m_currentAttack != null;
    public ItemDrop.ItemData? GetCurrentWeapon() => m_currentAttack?.m_weapon;
    public float GetMaxStamina() => m_maxStamina;
    public void AddStamina(float v) => m_stamina = Mathf.Min(m_maxStamina, m_stamina + v);

    /// <summary>Shows a message to the player: here a log line of its localized text.</summary>
    public void Message(string msg) => Debug.Log("Player message: " + Localization.instance.Localize(msg));

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSpawned()
    {
        m_stamina = m_maxStamina;
    }
}

public class HitData
{
    public enum DamageModifier
    {
        Normal,
        Resistant,
        Weak,
        Immune,
        Ignore,
        VeryResistant,
        VeryWeak,
    }

    public struct DamageTypes
    {
        public float m_blunt, m_slash, m_pierce, m_chop, m_pickaxe, m_fire, m_frost, m_lightning, m_poison, m_spirit;
    }

    public struct DamageModifiers
    {
        public DamageModifier m_blunt, m_slash, m_pierce, m_chop, m_pickaxe, m_fire, m_frost, m_lightning, m_poison, m_spirit;
    }

    public DamageTypes m_damage;
    public Vector3 m_point;
    private Character? m_attacker;

    public Character? GetAttacker() => m_attacker;
    public void SetAttacker(Character? attacker) => m_attacker = attacker;

    public float GetTotalDamage() => m_damage.m_blunt + m_damage.m_slash + m_damage.m_pierce + m_damage.m_chop +
                                     m_damage.m_pickaxe + m_damage.m_fire + m_damage.m_frost + m_damage.m_lightning +
                                     m_damage.m_poison + m_damage.m_spirit;

    public void ApplyModifier(float multiplier)
    {
        m_damage.m_blunt *= multiplier; m_damage.m_slash *= multiplier; m_damage.m_pierce *= multiplier;
        m_damage.m_chop *= multiplier; m_damage.m_pickaxe *= multiplier; m_damage.m_fire *= multiplier;
        m_damage.m_frost *= multiplier; m_damage.m_lightning *= multiplier; m_damage.m_poison *= multiplier;
        m_damage.m_spirit *= multiplier;
    }

    public void ApplyResistance(DamageModifiers mods)
    {
        m_damage.m_blunt *= Factor(mods.m_blunt); m_damage.m_slash *= Factor(mods.m_slash);
        m_damage.m_pierce *= Factor(mods.m_pierce); m_damage.m_chop *= Factor(mods.m_chop);
        m_damage.m_pickaxe *= Factor(mods.m_pickaxe); m_damage.m_fire *= Factor(mods.m_fire);
        m_damage.m_frost *= Factor(mods.m_frost); m_damage.m_lightning *= Factor(mods.m_lightning);
        m_damage.m_poison *= Factor(mods.m_poison); m_damage.m_spirit *= Factor(mods.m_spirit);
    }

    private static float Factor(DamageModifier mod) => mod switch
    {
        DamageModifier.Resistant => 0.5f,
        DamageModifier.VeryResistant => 0.25f,
        DamageModifier.Weak => 1.5f,
        DamageModifier.VeryWeak => 2f,
        DamageModifier.Immune or DamageModifier.Ignore => 0f,
        _ => 1f,
    };
}

public class EffectList
{
    public class EffectData
    {
        public GameObject? m_prefab;
        public bool m_enabled = true;
        /// <summary>
        /// Create in this stub reads only m_enabled and m_prefab. The attach, parent rotation,
        /// parent scale, random rotation and scale flags are ignored, so each instance stands free
        /// at the given position, unlike the game, which can parent attached effects to the base
        /// object.
        /// </summary>
        public bool m_attach;
        public bool m_inheritParentRotation;
        public bool m_inheritParentScale;
        public bool m_randomRotation;
        public bool m_scale;
    }

    public EffectData[] m_effectPrefabs = new EffectData[0];

    /// <summary>Creates each enabled effect's prefab at the position.</summary>
    public GameObject[] Create(Vector3 basePos, Quaternion baseRot) =>
        m_effectPrefabs.Where(e => e.m_enabled && e.m_prefab).Select(e => Object.Instantiate(e.m_prefab!, basePos, baseRot)).ToArray();
}

public class StatusEffect : ScriptableObject
{
    public string m_name = "";
    public string m_tooltip = "";
    public Sprite? m_icon;
    public float m_ttl;
    public EffectList m_startEffects = new();
    public Character m_character = null!;
    protected float m_time;
    /// <summary>The start effects' objects, created when the effect is set up on a character.</summary>
    public GameObject[] m_startEffectInstances = new GameObject[0];

    public StatusEffect Clone() => (StatusEffect)MemberwiseClone();

    public virtual void Setup(Character character)
    {
        m_character = character;
        m_time = 0f;
        m_startEffectInstances = m_startEffects.Create(character.transform.position, character.transform.rotation);
    }

    public virtual void SetLevel(int itemLevel, float skillLevel) { }
    public virtual void UpdateStatusEffect(float dt) => m_time += dt;
    public virtual void ModifySpeed(float baseSpeed, ref float speed) { }
    public virtual void ModifyDamageMods(ref HitData.DamageModifiers modifiers) { }
    public virtual void OnDamaged(HitData hit, Character? attacker) { }
    public virtual bool IsDone() => m_ttl > 0f && m_time > m_ttl;
    public void ResetTime() => m_time = 0f;
    public int NameHash() => name.GetStableHashCode();

    public virtual void Stop()
    {
        foreach (GameObject effect in m_startEffectInstances) Destroy(effect);
    }
}

public class SEMan
{
    private readonly Character m_character;
    private readonly List<StatusEffect> m_statusEffects = new();

    public SEMan(Character character, ZNetView nview) => m_character = character;

    /// <summary>
    /// An effect the character has already gets its time reset when asked and SetLevel again;
    /// otherwise a copy of ObjectDB's effect of that hash is set up on the character.
    /// </summary>
    public StatusEffect? AddStatusEffect(int nameHash, bool resetTime = false, int itemLevel = 0, float skillLevel = 0f)
    {
        StatusEffect? existing = GetStatusEffect(nameHash);
        if (existing)
        {
            if (resetTime) existing!.ResetTime();
            existing!.SetLevel(itemLevel, skillLevel);
            return existing;
        }
        StatusEffect? template = ObjectDB.instance ? ObjectDB.instance.GetStatusEffect(nameHash) : null;
        if (!template) return null;
        StatusEffect effect = template!.Clone();
        m_statusEffects.Add(effect);
        effect.Setup(m_character);
        effect.SetLevel(itemLevel, skillLevel);
        return effect;
    }

    public bool RemoveStatusEffect(StatusEffect se, bool quiet = false)
    {
        if (!m_statusEffects.Remove(se)) return false;
        se.Stop();
        return true;
    }

    public StatusEffect? GetStatusEffect(int nameHash) => m_statusEffects.FirstOrDefault(se => se.NameHash() == nameHash);
    public List<StatusEffect> GetStatusEffects() => m_statusEffects;

    /// <summary>Ticks every effect and ends those past their time to live.</summary>
    public void Update(float dt)
    {
        foreach (StatusEffect se in m_statusEffects.ToList())
        {
            if (!m_statusEffects.Contains(se)) continue;
            se.UpdateStatusEffect(dt);
            if (se.IsDone()) RemoveStatusEffect(se);
        }
    }

    public void ModifySpeed(float baseSpeed, ref float speed)
    {
        foreach (StatusEffect se in m_statusEffects.ToList()) se.ModifySpeed(baseSpeed, ref speed);
    }

    public void ModifyDamageMods(ref HitData.DamageModifiers mods)
    {
        foreach (StatusEffect se in m_statusEffects.ToList()) se.ModifyDamageMods(ref mods);
    }

    public void OnDamaged(HitData hit, Character? attacker)
    {
        foreach (StatusEffect se in m_statusEffects.ToList()) se.OnDamaged(hit, attacker);
    }
}
