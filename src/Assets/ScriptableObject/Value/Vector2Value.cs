/*
 * Shared asset holding one observable two-dimensional vector for subscribers.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "Vector2Value", menuName = "Data/Vector2Value")]
public class Vector2Value : ScriptableObject {
    public Vector2ReactiveProperty prop = new Vector2ReactiveProperty();
}
