/*
 * Stun item: HasEffect rolls against possibility, and EffectRatio grows by nextRatio per extra
 * copy, e.g. three copies give 2 + 1 * 2 = 4.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StunCfg", menuName = "Item/StunCfg", order = 0)]
public class StunCfg : ItemCfg
{
    public float effectRatio = 2.0f;
    public float nextRatio = 1.0f;
    public float possibility = 1.0f;

    public override void Init(PlayerItem player)
    {
       player.itemDic[typeof(StunCfg)] = this;
    }
    public override float EffectRatio(int itemCount)
    {
        return  effectRatio + nextRatio * (itemCount - 1);
    }
    public bool HasEffect()
    {
        // Random.Range for floats includes both ends, so at 1.0 almost every roll succeeds.
        return Random.Range(0.0f,1.0f) < possibility;
    }
}
