/*
 * Enemy movement state that scores 1 when the player is within range and 0 beyond it. While this
 * state is chosen, it emits the direction to the player every 2 seconds until the EnemyMove is
 * destroyed.
 */
using System;
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "AttackMoveState", menuName = "Enemy/Move/AttackMoveState")]
public class AttackMoveState : MoveState
{
    public float range = 4f;
    public float attackSpeedRatio = 1.5f;

    public override float ComputeDistanceUtility(float distance)
    {
        float dis = 0f;
        if (distance <= range)
        {
            dis = 1f;
        }
        else
        {
            dis = 0f;
        }
        return dis;
    }


    public override IObservable<Vector2> MoveVectorStream(EnemyMove moveScript)
    {
        return Observable.Interval(System.TimeSpan.FromSeconds(2))
                         .TakeUntilDestroy(moveScript)
                         .Select(_ => moveScript.PlayerDirection());
    }
}
