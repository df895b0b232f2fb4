/*
 * Percentage bonus that starts at effectRatio and grows by nextRatio for each extra copy, capped
 * at maxRatio.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IncreaseBAPCfg", menuName = "Item/IncreaseBAPCfg", order = 0)]
public class IncreaseBAPCfg : ItemCfg
{
    public float effectRatio = 0.2f;
    public float nextRatio = 0.1f;
    public float maxRatio = 1.0f;
    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(IncreaseBAPCfg)] = this;
    }
    public override float EffectRatio(int itemCount)
    {
        // Three copies give 0.2 + 0.1 * 2 = 0.4; nine or more reach the 1.0 cap.
        return Mathf.Clamp(effectRatio + nextRatio * (itemCount - 1),0.0f,maxRatio);
    }
}
