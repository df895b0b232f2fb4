/*
 * A pooled effect that returns itself to the pool passed to Init when the OnEnd animation event
 * fires. Clearing _pool makes repeat calls do nothing until the next Init.
 */
using UnityEngine;
using UniRx.Triggers;
using UniRx;

public class AnimEffect : MonoBehaviour
{
    ObjectPooler<AnimEffect> _pool;

    public void Init(ObjectPooler<AnimEffect> pool)
    {
        _pool = pool;
    }

    // animation event
    protected void OnEnd()
    {
        if (_pool != null)
        {
            _pool.Return(this);
            _pool = null;
        }
    }
}
