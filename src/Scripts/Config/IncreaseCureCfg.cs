/*
 * Healing item called on a repeating basis: EffectRatio returns a heal amount on every fourth call
 * at the default setting and 0 otherwise. ShowEffect floats the number from a pool of text effects
 * and returns the effect when its animation completes. Init registers the config under its type
 * and builds the pool once.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using System;

[CreateAssetMenu(fileName = "IncreaseCureCfg", menuName = "Item/IncreaseCureCfg", order = 0)]
public class IncreaseCureCfg : ItemCfg
{
    public ItemTextEffect effectPrefab;
    private ObjectPooler<ItemTextEffect> effectPool;
    /// <summary>
    /// Call counter kept on the asset itself, so every user of this asset shares it.
    /// </summary>
    private int count;
    public int hpEffectRatio = 5;
    public int hpNextRatio = 8;
    public int secondsPerCure = 3;
    public override void Init(PlayerItem player)
    {
       player.itemDic[typeof(IncreaseCureCfg)] = this;
       if (effectPool == null)
       {
            effectPool = new ObjectPooler<ItemTextEffect>(effectPrefab);
            effectPool.PreloadAsync(3, 1);
        }
    }
    public override float EffectRatio(int itemCount)
    {
        // Post-increment: with secondsPerCure 3, calls at count 0, 1 and 2 return 0. At count 3
        // the counter resets and the heal fires, so it fires every fourth call.
        if ( count++ >= secondsPerCure )
        {
            count = 0;
            // Two copies heal 5 + 8 * 1 = 13.
            return hpEffectRatio + hpNextRatio * (itemCount - 1);
        }
        return 0;
    }
    public void ShowEffect(Vector3 pos, int num)
    {
        var eff = effectPool.Rent();
        eff.FlowText(num,pos)
           .Subscribe(_ =>
           {
           // on complete
               effectPool.Return(eff);
           });
    }
}
