/*
 * Wandering movement state that scores 1 when the player is farther than range and 0.1 otherwise.
 * While chosen, it emits a new heading every 2 seconds: either a stop or a random unit direction.
 */
using System;
using UnityEngine;
using UniRx;
using Random = UnityEngine.Random;


[CreateAssetMenuAttribute(fileName = "IdleState", menuName = "Enemy/Move/IdleState")]
public class IdleState : MoveState
{
    public float range = 8f;
    private Vector2 dir = Vector2.zero;

    public override float ComputeDistanceUtility(float distance)
    {
        float dis = 0f;
        if (distance > range)
        {
            dis = 1f;
        }
        else
        {
            dis = 0.1f;
        }
        return dis;
    }

    public override IObservable<Vector2> MoveVectorStream(EnemyMove moveScript)
    {
        return RandomWalkStream(moveScript);
    }

    // 闲逛
    private IObservable<Vector2> RandomWalkStream(EnemyMove moveScript)
    {
        return Observable.Interval(System.TimeSpan.FromSeconds(2))
                         .TakeUntilDestroy(moveScript)
                         .Select(_ => RandomDirection());
    }

    // 每2秒产生新的随机向量
    private Vector2 RandomDirection()
    {
        // The roll spans -1 to 0.4, so about 0.4 / 1.4 ≈ 29% of ticks stop the enemy and the rest
        // pick a random direction.
        var index = Random.Range(-1f, 0.4f);
        if (index > 0f)
        {
            dir = Vector2.zero;
        }
        else
        {
            dir.x = Random.Range(-1f, 1f);
            dir.y = Random.Range(-1f, 1f);

            // Unity's Normalize sets a vector that is too small to zero, so a near-zero random
            // pick also stops the enemy.
            dir.Normalize();
        }

        return dir;
    }
}
