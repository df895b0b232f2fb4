/*
 * Keeps an effect object active exactly while a shared boolean is true.
 */
using DG.Tweening;
using UnityEngine;
using UniRx;

public class PlayerEffectToggle : MonoBehaviour {

    public BoolValue signal;
    public GameObject effect;

    private void Start() {
        signal.prop
            .Subscribe(b=>effect.SetActive(b))
            .AddTo(this);
    }
}
