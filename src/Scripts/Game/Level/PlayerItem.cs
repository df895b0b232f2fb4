/*
 * Tracks the items the player holds and turns them into combat numbers. Each config is counted in
 * itemCountDic and listed once per copy in itemList, while itemDic looks configs up by their Type
 * for the effect queries. Those queries (healing, stick, rocket, net, bleed, big-attack and stun)
 * take the player's base stats from the config asset and scale them by the held item's EffectRatio
 * for its count, returning the base value, or zero for the pure bonuses, when the item is absent.
 * Reset calls OnReset on every config and empties all collections, both on player death and on
 * destroy. Money gains also play a pickup sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System;

public class PlayerItem : MonoBehaviour
{
    public Dictionary<Type, ItemCfg> itemDic = new Dictionary<Type, ItemCfg>();
    public CompositeDisposable disposables = new CompositeDisposable();
    public ReactiveCollection<ItemCfg> itemList = new ReactiveCollection<ItemCfg>();
    public ReactiveDictionary<ItemCfg, int> itemCountDic = new ReactiveDictionary<ItemCfg, int>();
    /// <summary>
    /// Set in Awake, so other code such as weapons and PlayerControl can query items without a
    /// reference.
    /// </summary>
    public static PlayerItem Instance;

    [HideInInspector]
    public PlayerConfigValue playerConfigStream;
    PlayerControl player;
    public AudioClip getSound;
    public IntValue playerMoney;
    public AudioClip getGoldSound;
    public ItemCfgValue descItem;
    void Awake()
    {
        Instance = this;
        player = this.GetComponent<PlayerControl>();
        playerConfigStream = player.playerConfigValue;
        // Pairs each money value with the next one and takes the difference, so only increases
        // play the sound. Example: 10 to 15 gives +5 and plays it; 15 to 12 gives -3 and stays
        // silent.
        playerMoney.prop.Zip(playerMoney.prop.Skip(1), (x, y) => y - x).Where(n => n > 0).Subscribe(_ =>
            {
                PlaySound(getGoldSound);
            });

    }

    void OnDestroy()
    {
        Reset();
    }

    public void Reset()
    {
        // OnReset runs before the dictionaries are cleared, so each config can undo its own
        // effects while it is still registered.
        foreach (var item in itemDic)
        {
            item.Value.OnReset();
        }
        itemDic.Clear();
        itemList.Clear();
        itemCountDic.Clear();
        disposables.Clear();
    }

    public void AddItem(ItemCfg cfg)
    {
        if (cfg == null)
        {
            return;
        }

        // Init runs only for the first copy of a config; later copies only raise its count.
        if (!itemCountDic.ContainsKey(cfg))
        {
            cfg.Init(this);

        }

        if (itemCountDic.ContainsKey(cfg))
        {
            itemCountDic[cfg]++;
        }
        else
        {
            itemCountDic[cfg] = 1;
        }
        // OnAdd gets the new count, for example 2 when a second copy is picked up, so the config
        // can scale its effect.
        cfg.OnAdd(this, itemCountDic[cfg]);
        // itemList holds one entry per copy, so it can contain duplicates.
        itemList.Add(cfg);
        PlaySound(getSound);
        ShowDesc(cfg);
    }

    public void PlaySound(AudioClip clip)
    {
        AudioSource audio = this.GetComponent<AudioSource>();
        if (audio != null && clip != null)
        {
            audio.PlayOneShot(clip);
        }
    }

    protected virtual void ShowDesc(ItemCfg cfg)
    {
        descItem.OnClick(cfg);
    }

    public void RemoveItem(ItemCfg cfg)
    {
        // Remove drops only one occurrence from itemList, matching the single count removed below.
        itemList.Remove(cfg);
        // The config must already be counted; the dictionary indexer throws for an unknown key.
        itemCountDic[cfg]--;
        if (itemCountDic[cfg] <= 0)
        {
            // Removing the key at zero keeps Count returning 0 and lets a later AddItem run Init
            // again.
            itemCountDic.Remove(cfg);
        }
    }

    public int Count(ItemCfg cfg)
    {
        if (itemCountDic.ContainsKey(cfg))
        {
            return itemCountDic[cfg];
        }
        return 0;
    }

    /// <summary>
    /// Looks the config up by Type in itemDic, then reads its count by config instance, so both
    /// collections must hold the item for this to return a ratio.
    /// </summary>
    public float AddRatio(Type itemType)
    {
        if (HasCfg(itemType))
        {
            ItemCfg cfg = itemDic[itemType];
            int count = itemCountDic[cfg];
            return cfg.EffectRatio(count);
        }
        return 0;
    }

    public void IncreaseCureEffect(int cureHp, Vector3 position)
    {
        if (HasCfg(typeof(IncreaseCureCfg)))
        {
            var cfg = itemDic[typeof(IncreaseCureCfg)];

            var specialCfg = cfg as IncreaseCureCfg;
            specialCfg.ShowEffect(position, cureHp);
        }
    }
    public bool HasCfg(Type type)
    {
        return itemDic.ContainsKey(type);

    }
    /// <summary>
    /// Starts from base damage and multiplies by 1 plus the ratio only when the stick config
    /// reports an effect on this enemy. Example: base 10 and ratio 0.5 give 15. Otherwise the base
    /// is returned unchanged.
    /// </summary>
    public float StickEffect(EnemyController enemy)
    {
        float damage = playerConfigStream.prop.Value.damage;
        if (HasCfg(typeof(StickCfg)))
        {
            var cfg = itemDic[typeof(StickCfg)];

            var specialCfg = cfg as StickCfg;
            if (specialCfg.HasEffect(enemy))
            {
                int count = itemCountDic[cfg];
                damage = playerConfigStream.prop.Value.damage * (1 + specialCfg.EffectRatio(count));
                specialCfg.ShowEffect(enemy.transform.position, damage);
            }

        }

        return damage;
    }


    public void DeadBomb(EnemyController enemy)
    {
        // Indexes itemDic directly, so callers must only call this while a DeadBombCfg is held.
        var cfg = itemDic[typeof(DeadBombCfg)];
        int count = itemCountDic[cfg];
        var specialCfg = cfg as DeadBombCfg;
        float damage = playerConfigStream.prop.Value.damage * (1 + cfg.EffectRatio(count));
        specialCfg.DeadEffect(enemy.transform.position, damage);
        enemy.StoreFrozeon();
    }

    /// <summary>
    /// True means the rocket config fired in place of the weapon's own shot, as Weapon.Fire checks
    /// before calling its config.
    /// </summary>
    public bool HasRocketEffect(Transform firePt)
    {
        if (HasCfg(typeof(RocketCfg)))
        {

            var cfg = itemDic[typeof(RocketCfg)];

            var specialCfg = cfg as RocketCfg;
            if (specialCfg.HasEffect())
            {
                specialCfg.RocketEffect(firePt);
                return true;
            }
        }

        return false;
    }

    public float RocketEffect(EnemyController enemy)
    {
        float damage = playerConfigStream.prop.Value.damage;
        if (HasCfg(typeof(RocketCfg)))
        {

            var cfg = itemDic[typeof(RocketCfg)];

            var specialCfg = cfg as RocketCfg;
            int count = itemCountDic[cfg];
            damage = playerConfigStream.prop.Value.damage * (1 + specialCfg.EffectRatio(count));
        }

        return damage;
    }


    /// <summary>
    /// Zero when no NetCfg is held, because AddRatio returns 0.
    /// </summary>
    public float NetDamage()
    {
        return playerConfigStream.prop.Value.damage * AddRatio(typeof(NetCfg));
    }

    public void SuckBlood()
    {
        float maxHp = player.playerMaxHP.prop.Value;
        float ratio = AddRatio(typeof(SuckBloodCfg));
        // Same rule as the per-second heal: the effect shows only when there is a bonus and HP is
        // below max.
        if (ratio > 0 && maxHp > player.playerHP.prop.Value)
        {
            SuckBloodEffect(Mathf.RoundToInt(ratio), player.transform.position);
        }
        player.playerHP.prop.Value = Mathf.Clamp(
            (player.playerHP.prop.Value + ratio),
            -2000f,
             maxHp);
    }


    public void SuckBloodEffect(int cureHp, Vector3 position)
    {
        if (HasCfg(typeof(SuckBloodCfg)))
        {
            var cfg = itemDic[typeof(SuckBloodCfg)];

            var specialCfg = cfg as SuckBloodCfg;
            specialCfg.ShowEffect(position, cureHp);
        }
    }


    public bool IsBigAttack()
    {
        // The chance is the base plus the item bonus. Example: 0.1 + 0.05 gives about a 15%
        // chance; a total above 1 always succeeds, and zero or below never does.
        var probability = playerConfigStream.prop.Value.bigAttackPossibility + AddRatio(typeof(IncreaseBAPCfg));
        return UnityEngine.Random.Range(0f, 1f) < probability;
    }

    public float BigAttackRatio()
    {
        return playerConfigStream.prop.Value.bigAttack + AddBigAttackRatio();
    }


    float AddBigAttackRatio()
    {
        return 0;
    }


    /// <summary>
    /// Returns the stun ratio only when the config reports an effect on this call; otherwise 0.
    /// </summary>
    public float StunEffect()
    {
        if (HasCfg(typeof(StunCfg)))
        {

            var cfg = itemDic[typeof(StunCfg)];

            var specialCfg = cfg as StunCfg;
            if (specialCfg.HasEffect())
            {
                int count = itemCountDic[cfg];
                return cfg.EffectRatio(count);
            }
        }

        return 0;
    }


}
