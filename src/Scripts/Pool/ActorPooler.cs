/*
 * Pools PoolableBase instances, calling each one's rent hook after the base pool activates it and
 * its return hook before the base deactivates it.
 */
using UnityEngine;

public class ActorPooler<T> : ObjectPooler<T> where T : PoolableBase
{
    public ActorPooler(T aprefab, Transform aparent = null) : base(aprefab, aparent)
    {
    }

    protected override void OnBeforeRent(T instance)
    {
        base.OnBeforeRent(instance);
        instance.OnBeforeRent();
    }

    protected override void OnBeforeReturn(T instance)
    {
        instance.OnBeforeReturn();
        base.OnBeforeReturn(instance);
    }
}
