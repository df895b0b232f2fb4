/*
 * Hit flash for an enemy sprite: sets the shader's _FlashAmount through a property block, so the
 * shared material stays unchanged, and resets it after hitflashFrame frames.
 */
using UnityEngine;
using UniRx;

public class EnemyFlash : MonoBehaviour
{
    SpriteRenderer spr;
    MaterialPropertyBlock mpb;
    public float hitflashAmout = 1.0f;
    public int hitflashFrame = 3;
    void Awake()
    {
        spr = GetComponent<SpriteRenderer>();
        mpb = new MaterialPropertyBlock();
    }

    public void HitFlash()
    {
        // Reading the block first keeps other per-renderer overrides.
        spr.GetPropertyBlock(mpb);
        mpb.SetFloat("_FlashAmount", hitflashAmout);
        spr.SetPropertyBlock(mpb);
        Observable.TimerFrame(hitflashFrame).Subscribe(_ => {
            mpb.SetFloat("_FlashAmount", 0);
            spr.SetPropertyBlock(mpb);
        })
        .AddTo(this);
    }
}
