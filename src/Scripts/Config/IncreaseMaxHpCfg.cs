/*
 * Max HP bonus that grows by nextRatio per extra copy, capped at maxRatio. OnAdd sets the player's
 * max HP from the base config value each time.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IncreaseMaxHpCfg", menuName = "Item/IncreaseMaxHpCfg", order = 0)]
public class IncreaseMaxHpCfg : ItemCfg
{
    public float effectRatio = 0.2f;
    public float nextRatio = 0.1f;
    public float maxRatio = 1.0f;
    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(IncreaseMaxHpCfg)] = this;
    }
    public override float EffectRatio(int itemCount)
    {
        return Mathf.Clamp(effectRatio + nextRatio * (itemCount -1) ,0.0f,maxRatio);
    }
    public override void OnAdd(PlayerItem player,int count)
    {
        PlayerControl playerController = player.GetComponent<PlayerControl>();
        // Recomputed from base HP, so bonuses don't compound; e.g. two copies give 0.3, and base
        // 100 becomes 130.
        playerController.playerMaxHP.prop.Value = playerController.playerConfigValue.prop.Value.hp * (1.0f + EffectRatio(count));
    }
}
