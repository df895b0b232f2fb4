// 非武器的道具在前 未设置的ItemCfg不是武器
public enum ItemType
{
    /// <summary>
    /// Item is the first value, so a default or unset ItemType is Item, never Weapon.
    /// </summary>
    Item,
    Weapon
}
