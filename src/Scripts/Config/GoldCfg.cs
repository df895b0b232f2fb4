/*
 * Gold config with its own pickup pool. PutItem rents a GoldOnMap and waits on its arrival stream.
 * On arrival it adds amount to playerMoney and returns the pickup to the pool.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;

[CreateAssetMenu(fileName = "GoldCfg", menuName = "Item/GoldCfg", order = 0)]
public class GoldCfg : ItemCfg
{
    public int amount;
    public IntValue playerMoney;

    public AudioClip getGoldSound;
    public GoldOnMap goldPrefab;
    /// <summary>
    /// Static, so every GoldCfg asset shares the one pool built by the first InitPool call.
    /// </summary>
    protected static ActorPooler<GoldOnMap> goldPool;
    public override void InitPool()
    {
        if (goldPool == null)
        {
            goldPool = new ActorPooler<GoldOnMap>(goldPrefab);
            // Subscribe is what starts the preload.
            goldPool.PreloadAsync(3, 1).Subscribe();
        }
    }
    public override void PutItem(Vector3 position)
    {
        var gold = goldPool.Rent();
        gold.Init(this,position)
            .Subscribe(_ =>{
            playerMoney.prop.Value += amount;
            goldPool.Return(gold);
        },(ex) => { });
    }
    // 金币每升一级 +1个
    public override float EffectRatio(int itemCount)
    {
        // One more per level, so the ratio equals the count held.
        return itemCount ;
    }
}
