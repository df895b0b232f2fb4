/*
 * Shared asset holding one observable float value for subscribers.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "FloatValue", menuName = "Data/FloatValue")]
public class FloatValue : ScriptableObject {
    public FloatReactiveProperty prop = new FloatReactiveProperty();
}
