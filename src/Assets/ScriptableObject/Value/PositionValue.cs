/*
 * Copies a source object's position into a shared vector. The position is checked every frame and
 * pushed only when it changes. Copying stops when the source object is destroyed.
 */
using System;
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "PositionValue", menuName = "Data/PositionValue")]
public class PositionValue : ScriptableObject {
    public Vector3ReactiveProperty prop = new Vector3ReactiveProperty();

    public void Init(GameObject source)
    {
        source.transform
            .ObserveEveryValueChanged(x => x.position)
            .Subscribe(p => prop.Value = p)
            .AddTo(source);
    }
}
