/*
 * EnemyMove picks the subclass that scores highest for the current player distance and follows its
 * vector stream.
 */
using System;
using UnityEngine;
using UniRx;

public abstract class MoveState : ScriptableObject
{
    public abstract float ComputeDistanceUtility(float distance);
    public abstract IObservable<Vector2> MoveVectorStream(EnemyMove moveScript);
}
