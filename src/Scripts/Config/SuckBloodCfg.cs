/*
 * Lifesteal item whose amount is effectRatio plus nextRatio per extra copy, e.g. two copies give
 * 15. ShowEffect floats the number in green from its own pool and returns the effect when the
 * animation completes.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using System;

[CreateAssetMenu(fileName = "SuckBloodCfg", menuName = "Item/SuckBloodCfg", order = 0)]
public class SuckBloodCfg : ItemCfg
{
    public ItemTextEffect effectPrefab;
    private ObjectPooler<ItemTextEffect> effectPool;
    public float enemyHpPercent = 0.9f;
    public float effectRatio = 10.0f;
    public float nextRatio = 5.0f;
    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(SuckBloodCfg)] = this;
       if (effectPool == null)
       {
            effectPool = new ObjectPooler<ItemTextEffect>(effectPrefab);
            effectPool.PreloadAsync(3, 1);
        }
    }
    public override float EffectRatio(int itemCount)
    {
        return effectRatio + nextRatio * (itemCount - 1);
    }
    public void ShowEffect(Vector3 pos, int num)
    {
        var eff = effectPool.Rent();
        // Colour is set on every rent, and this pool belongs to this asset, so other items' text
        // pools keep their own colour.
        eff.text.color = Color.green;
        eff.FlowText(num,pos)
           .Subscribe(_ =>
           {
           // on complete
            effectPool.Return(eff);
           });
    }
}
