/*
 * Enemy movement state that scores 1 within range and 0 beyond it. When chosen, it emits a single
 * zero vector, so the enemy holds still while in this state.
 */
using System;
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "AttackState", menuName = "Enemy/Move/AttackState")]
public class AttackState : MoveState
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
        return Observable.Return(Vector2.zero);
    }
}
