/*
 * Shared asset holding one observable boolean for subscribers.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "BoolValue", menuName = "Data/BoolValue")]
public class BoolValue : ScriptableObject {

    public BoolReactiveProperty prop = new BoolReactiveProperty();
}
