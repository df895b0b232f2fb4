/// <summary>
/// Four states an enemy can be in, from InPool to dead.
/// </summary>
public enum EnemyState
{
    InPool,
    active,
    sleep,
    dead
}
