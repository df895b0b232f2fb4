/*
 * Shared asset holding one observable integer for subscribers.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "IntValue", menuName = "Data/IntValue")]
public class IntValue : ScriptableObject {

    public IntReactiveProperty prop = new IntReactiveProperty();
}
