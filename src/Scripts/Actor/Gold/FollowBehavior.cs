/*
 * Moves a pickup toward a target position after a short random drift, and reports when it gets
 * close. FlyOut sets the idle drift and, after cfg.idleTime seconds, switches to follow.
 * FixedUpdate moves the object according to that state. Init builds a stream that pairs this
 * object's position with the target's and yields the offset between them. The stream fires once,
 * when that offset is short enough, and it also puts the state back to sleep.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;

public class FollowBehavior : MonoBehaviour
{
    public FollowCfg cfg;
    public enum FollowState { idle, follow ,sleep}
    /// <summary>
    /// Starts asleep, so FixedUpdate moves nothing until FlyOut runs.
    /// </summary>
    FollowState state = FollowState.sleep;
    /// <summary>
    /// Current velocity: a random vector while idle, recomputed every fixed step while following.
    /// </summary>
    Vector3 v;
    /// <summary>
    /// Seconds spent following; it drives the speed ramp.
    /// </summary>
    float tempTime;

    public IObservable<Unit> Init()
    {
        var targetStream = transform.ObserveEveryValueChanged(x => x.position)
                            .CombineLatest(cfg.targetPos.prop, (it,player) => player - it);
        // One fixed step at top speed, e.g. maxVelocity 20 and fixedDeltaTime 0.02 give 0.4 units;
        // it is squared to compare with sqrMagnitude without a square root.
        var minDeltaAlignmentThreshold = cfg.maxVelocity * Time.fixedDeltaTime;
        var dynamicSqrThreshold = minDeltaAlignmentThreshold * minDeltaAlignmentThreshold;
        // First() completes the stream after the first close-enough offset.
        IObservable<Unit> arriveMessage = targetStream.Where(v => v.sqrMagnitude <= dynamicSqrThreshold).First().Select(_ => Unit.Default);
        arriveMessage.Subscribe(_ => OnReach());
        return arriveMessage;
    }
    void OnReach()
    {
        state = FollowState.sleep;
    }
    /** Fly out to indicate the pick up event */
    public void FlyOut()
    {
        state = FollowState.idle;
        // A Vector2 of length at most 1 widened with z = 0, so the idle drift is under 1 unit per
        // second.
        v = UnityEngine.Random.insideUnitCircle;
        tempTime = 0.0f;
        Observable.Timer(TimeSpan.FromSeconds(cfg.idleTime))
        .Subscribe(_ => {
            state = FollowState.follow;
        });
    }
    void FixedUpdate()
    {
        if (state == FollowState.idle)
        {
            // Translate defaults to the object's own local space.
            transform.Translate(v * Time.fixedDeltaTime);
        }else if (state == FollowState.follow)
        {
            // ignore rigid body
            tempTime += Time.fixedDeltaTime;
            Vector3 dir = (cfg.targetPos.prop.Value - transform.position).normalized;
            // Speed ramps from 2 to maxVelocity, and Lerp clamps t to 0..1. With accelery 2 and
            // tempTime 0.25, t is 0.5 and speed is 2 + 0.5 * 18 = 11; full speed comes at 0.5 s.
            v = dir * Mathf.Lerp(2.0f,cfg.maxVelocity,tempTime * cfg.accelery);
            transform.Translate(v * Time.fixedDeltaTime);
        }
    }
}
