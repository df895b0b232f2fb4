/*
 * Move-speed item. OnAdd sets the player's speed to base speed times one plus the ratio, and
 * attaches a visual effect to the player once.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IncreaseSpeedCfg", menuName = "Item/IncreaseSpeedCfg", order = 0)]
public class IncreaseSpeedCfg : ItemCfg
{
    /// <summary>
    /// With effectRatio and maxRatio both 1.0, the clamp holds the ratio at 1.0 for any count of
    /// one or more, doubling speed.
    /// </summary>
    public float effectRatio = 1.0f;
    public float nextRatio = 0.5f;
    public float maxRatio = 1.0f;
    public AnimEffect effectPrefab;
    /// <summary>
    /// Kept on the asset. Unity's null check also treats a destroyed instance as null, so it would
    /// be created again.
    /// </summary>
    private AnimEffect effectInstance;
    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(IncreaseSpeedCfg)] = this;
    }
    public override float EffectRatio(int itemCount)
    {
        return Mathf.Clamp(effectRatio + nextRatio * (itemCount - 1),0.0f,maxRatio);
    }
    float MaxSpeed(PlayerItem player)
    {
        // The ceiling the clamp allows: base speed times one plus maxRatio. It reads
        // playerConfigStream, whereas OnAdd reads playerConfigValue.
        return player.playerConfigStream.prop.Value.moveSpeed* (1  + maxRatio) ;
    }
    public override void OnAdd(PlayerItem player,int count)
    {
        PlayerControl playerController = player.GetComponent<PlayerControl>();
        // Set from base speed each time, so repeated adds don't stack.
        playerController.m_MoveSpeed = playerController.playerConfigValue.prop.Value.moveSpeed* (1  + EffectRatio(count)) ;

        if (effectInstance == null)
        {
            effectInstance = Instantiate(effectPrefab,player.transform);
        }
    }
}
