/*
 * Moves this object to each position a shared position asset publishes.
 */
using UnityEngine;
using UniRx;

public class FollowPosition : MonoBehaviour {

    public PositionValue posStream;

    private void Start() {
        posStream.prop.Subscribe(p => transform.position = p).AddTo(this);
    }
}
