/*
 * A pooled object that moves left each physics step at the camera speed times a ratio. Init sets
 * the ratio and the starting speed. OnBeforeRent follows camSpeed until the object is disabled,
 * recomputing its speed on each change.
 */
using UniRx;
using UnityEngine;

public class CoverScrollObj : PoolableBase
{
    private float speedRatio = 1f;
    private float speed = 1;

    public void Init(float aspeedRatio)
    {
        speedRatio = aspeedRatio;
        speed = CoverManager.Instance.camSpeed.Value * speedRatio;
    }
    public override void OnBeforeRent()
    {
        CoverManager.Instance.camSpeed
            .TakeUntilDisable(this)
            .Subscribe(s => OnCamSpeedChange(s))
            .AddTo(this);
    }
    public override void OnBeforeReturn() { }
    private void OnCamSpeedChange(float s)
    {
        speed = CoverManager.Instance.camSpeed.Value * speedRatio;
    }

    void FixedUpdate()
    {
        // Distance scales with fixedDeltaTime, so a speed of 2 moves the object 2 units left per
        // second.
        transform.Translate(-Vector3.right * speed * Time.fixedDeltaTime);
    }
}
