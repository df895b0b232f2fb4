/*
 * Asset holding an enemy bullet's damage and launch speed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyBulletCfg", menuName = "Enemy/EnemyBulletCfg", order = 0)]
public class EnemyBulletCfg : ScriptableObject
{
   public float damage;
   public float speed=10;
}
