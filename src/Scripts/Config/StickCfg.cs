/*
 * Bonus item that applies only while an enemy's hp is above enemyHpPercent of its configured hp.
 * Its ratio grows linearly with no cap. ShowEffect places a pooled animation one unit above the
 * given point.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;

[CreateAssetMenu(fileName = "StickCfg", menuName = "Item/StickCfg", order = 0)]
public class StickCfg : ItemCfg
{
    public AnimEffect effectPrefab;
    private ObjectPooler<AnimEffect> effectPool;
    public float enemyHpPercent = 0.9f;
    public float effectRatio = 0.2f;
    public float nextRatio = 0.1f;
    public override void Init(PlayerItem player)
    {
       player.itemDic[typeof(StickCfg)] = this;
       if (effectPool == null)
       {
            effectPool = new ObjectPooler<AnimEffect>(effectPrefab);
            effectPool.PreloadAsync(3, 3);
       }
    }
    public override float EffectRatio(int itemCount)
    {
        // Three copies give 0.2 + 0.1 * 2 = 0.4; there is no upper clamp.
        return effectRatio + nextRatio * (itemCount - 1);
    }
    public bool HasEffect(EnemyController enemy)
    {
        // With cfg hp 100 and 0.9, it holds while hp is above 90.
        return enemy.hp.Value > enemy.cfg.hp * enemyHpPercent;
    }
    public void ShowEffect(Vector3 pos,float damage)
    {
       var eff = effectPool.Rent();
       // Hands the pool to the effect.
       eff.Init(effectPool);
       eff.transform.position = pos + Vector3.up * 1.0f;
    }
}
