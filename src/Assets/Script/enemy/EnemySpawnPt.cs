/*
 * Spawns the assigned enemy at this point on a map, or does nothing if no enemy is set.
 */
using UnityEngine;

public class EnemySpawnPt : MonoBehaviour
{
    public EnemyCfg enemy;

    public void PutOn(MapManager map)
    {
        if (enemy != null) enemy.PutEnemy(transform.position, map);
    }
}
