/*
 * Key item config; its ratio is just the count held, and GameManager removes keys when a cover
 * door is used.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "KeyItemCfg", menuName = "Item/KeyItemCfg", order = 0)]
public class KeyItemCfg : ItemCfg
{
    public int amount;

    public override float EffectRatio(int itemCount)
    {
        return itemCount ;
    }
}
