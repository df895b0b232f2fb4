/*
 * Asset holding FollowBehavior's tuning: the target position source, top speed, how long to drift
 * before following, and the acceleration factor on the speed ramp.
 */
using UnityEngine;

using UnityEngine.Events;


[CreateAssetMenu(fileName = "FollowCfg", menuName = "Data/FollowCfg", order = 0)]
public class FollowCfg : ScriptableObject
{
    public PositionValue targetPos;
    // velocity
    public float maxVelocity = 20;
    public float idleTime = 0.3f;
    public float accelery = 2.0f;
    public float addSpeedTime = 0.7f;
}
