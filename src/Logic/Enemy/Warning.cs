/*
 * Flashing effects written straight to a material asset, so every renderer using it changes
 * together; Awake, OnDisable and the end of Flash reset flash and colour.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;

public class Warning : MonoBehaviour
{
    public Material material;
    public float hitflashAmout = 1.0f;
    public int hitflashFrame = 3;
    void Awake()
    {
        material.SetFloat("_FlashAmount", 0);
        material.color=Color.white;
    }

    void OnDisable()
    {
        material.SetFloat("_FlashAmount", 0);
        material.color=Color.white;
    }

    public void Flash(float time)
    {
        material.SetFloat("_FlashAmount", 0);
        // Yoyo loops of 0.2 s: time 1 gives 5 loops, ending at 0.4, after which FlashComplete
        // resets it to 0.
        material.DOFloat(0.4f, "_FlashAmount", 0.2f)
        .SetLoops(Mathf.CeilToInt(time/0.2f),LoopType.Yoyo)
        .OnComplete(FlashComplete);
    }

    public void HitFlash()
    {
        material.SetFloat("_FlashAmount", hitflashAmout);
        Observable.TimerFrame(hitflashFrame).Subscribe(_ => {
            material.SetFloat("_FlashAmount", 0);
        });
    }

    public void FlashAndFade(float time)
    {
        Flash(time);
        material.DOFade(0.2f, time);
    }

    void FlashComplete()
    {
        material.SetFloat("_FlashAmount", 0);
        material.color=Color.white;
    }
}
