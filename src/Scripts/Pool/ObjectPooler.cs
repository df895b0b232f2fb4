/*
 * A pool that clones one prefab under an optional parent; each returned instance goes back under
 * that parent, or, when there is none, is marked DontDestroyOnLoad so idle instances outlive scene
 * loads.
 */
using UniRx.Toolkit;
using UnityEngine;

public class ObjectPooler<T> : ObjectPool<T> where T : Component
{
    private T prefab;
    private Transform parent;

    public ObjectPooler(T aprefab, Transform aparent = null)
    {
        prefab = aprefab;
        parent = aparent;
    }

    protected override T CreateInstance()
    {
        return Object.Instantiate(prefab, parent);
    }

    // 回到池中 池子跨场景存在
    protected override void OnBeforeReturn(T instance)
    {
        base.OnBeforeReturn(instance);
        instance.transform.SetParent(parent);
        if (parent == null)
        {
            Object.DontDestroyOnLoad(instance.gameObject);
        }
    }
}
