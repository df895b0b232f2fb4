/*
 * A base for pooled behaviours whose two hooks do nothing until a subclass overrides them.
 */
using UnityEngine;

public class PoolableBase : MonoBehaviour
{
    public virtual void OnBeforeRent() { }
    public virtual void OnBeforeReturn() { }
}
