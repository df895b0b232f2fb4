/*
 * Enemy movement settings: the shared player position, move speed and frozen time.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyMoveCfg", menuName = "Enemy/EnemyMoveCfg", order = 0)]
public class EnemyMoveCfg : ScriptableObject
{
    public PositionValue playerPos;
    public float moveSpeed = 4;
    public float frozenTime = 2;
}
