/*
 * Chase movement state. It scores 1 between attackRange and catchRange, 0.3 inside attackRange and
 * 0.2 beyond catchRange. While chosen, it emits the direction to the player every frame.
 */
using System;
using UnityEngine;
using UniRx;

// 抓捕状态（接近）
[CreateAssetMenu(fileName = "CatchState", menuName = "Enemy/Move/CatchState")]
public class CatchState : MoveState
{
    public float catchRange;
    public float attackRange;

    /// <summary>
    /// Example: with attackRange 2 and catchRange 6, the score is 0.3 at distance 1, 1 at distance
    /// 4 and 0.2 at distance 8.
    /// </summary>
    public override float ComputeDistanceUtility(float distance)
    {
        float dis = 0f;
        if (distance <= attackRange)
        {
            dis = 0.3f;
        }
        else if (distance > attackRange && distance <= catchRange)
        {
            dis = 1f;
        }
        else
        {
            dis = 0.2f;
        }
        return dis;
    }

    public override IObservable<Vector2> MoveVectorStream(EnemyMove moveScript)
    {
        return CatchWalkStream(moveScript);
    }

    // 接近玩家
    private IObservable<Vector2> CatchWalkStream(EnemyMove moveScript)
    {
        return Observable.EveryUpdate().TakeUntilDestroy(moveScript)
                         .Select(_ => moveScript.PlayerDirection());
    }
}
