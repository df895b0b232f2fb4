/*
 * Swaps two objects by scale when a shared boolean changes. True grows onObj to full size and
 * shrinks offObj over 0.1 seconds, and false does the reverse. The current value is applied at
 * start.
 */
using DG.Tweening;
using UnityEngine;
using UniRx;

public class PlayerEffectSwitch : MonoBehaviour {

    public BoolValue signal;
    public GameObject onObj;
    public GameObject offObj;

    private void Start() {
        signal.prop
            .Subscribe(b=>OnSwitch(b))
            .AddTo(this);
    }

    private void OnSwitch(bool sig) {
        onObj.transform.DOScale(sig ? Vector3.one : Vector3.zero, 0.1f);
        offObj.transform.DOScale(sig ? Vector3.zero : Vector3.one, 0.1f);
    }
}
