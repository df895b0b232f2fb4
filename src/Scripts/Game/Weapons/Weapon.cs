/*
 * Runs one equipped weapon on top of its config: Init applies the config and fills ammo,
 * InLevelUpdateTransform places and flips the weapon in the shooter's hand, and Fire shoots, plays
 * feedback and spends one round. A shared counter keeps the fire sound looping through bursts and
 * stops it once the last shot's shake time has passed.
 */
using System;
using UniRx;
using UnityEngine;

public class Weapon : MonoBehaviour, IWeponTransformUpdate
{
    public WeaponCfg cfg;
    public Transform firePoint;
    public SpriteRenderer gunRender;

    public Animator gunFire;
    public AudioSource audioS;

    public ReactiveProperty<int> clipNum = new ReactiveProperty<int>(1);
    public ReactiveProperty<int> totalNum = new ReactiveProperty<int>(100);

    /// <summary>
    /// Counts shots whose shake time hasn't ended yet; the sound plays while it is above zero.
    /// </summary>
    ReactiveProperty<int> fireSignal = new ReactiveProperty<int>();
    Vector3 gunLocalScale = Vector3.one;
    Vector3 gunLocalPos = Vector3.zero;

    public void Init(WeaponManager amanager)
    {
        cfg.Init(this);
        if (gunFire != null)
        {
            // Resets the animator so a re-equipped weapon doesn't carry over animation state.
            gunFire.Rebind();
        }

        clipNum.Value = cfg.clipBulletNum;
        totalNum.Value = cfg.maxBulletNum;
    }

    public void InLevelUpdateTransform(Shooter shooter)
    {
        // 如果是往左走 武器需要翻转
        gunLocalScale.y = shooter.dir.x < 0 ? -1 : 1;

        // Aiming left puts the weapon at the right-hand point, aiming right at the left-hand
        // point.
        gunLocalPos = shooter.dir.x < 0f ? shooter.rightHandPt.localPosition : shooter.leftHandPt.localPosition;
        transform.localPosition = gunLocalPos;
        // Mathf.Sign returns 1 for 0, so aiming up or level draws the weapon behind (-1), and
        // aiming down draws it in front (1).
        gunRender.sortingOrder = -1 * (int)Mathf.Sign(shooter.dir.y);

        transform.localScale = gunLocalScale;
        cfg.RotationUpdate(shooter.dir, this);

    }

    public void Fire()
    {
        // A rocket item, when it triggers, fires in place of the weapon's own shot; the feedback
        // and ammo use below still happen.
        if (!PlayerItem.Instance.HasRocketEffect(firePoint))
        {
            this.cfg.Fire(this);
        }

        if (gunFire != null)
        {
            gunFire.SetTrigger("Fire");
        }

        fireSignal.Value++;

        Observable.Timer(TimeSpan.FromSeconds(cfg.cameraShake.shakeTime))
            .Subscribe(_ =>
            {
                fireSignal.Value--;
            });

        // The property sends its current value on subscribe, so this first sees true and plays,
        // then sees false when the counter reaches 0 and stops. Example: shots at 0s and 0.1s with
        // 0.3s shake stop the sound at 0.4s.
        fireSignal.Select(j => j > 0)
            .DistinctUntilChanged()
            .Take(2)
            .Subscribe(t =>
            {
                SwitchFireSound(t);
            });
        cfg.cameraShake.Shake(transform.right);

        // Both counts drop by one per shot; Fire itself does not check whether any ammo is left.
        totalNum.Value--;
        clipNum.Value--;
    }

    private void SwitchFireSound(bool play)
    {
        if (audioS != null && cfg.fireAudio != null)
        {
            if (play)
            {
                // Play restarts the clip, so each new shot starts the fire sound again.
                audioS.clip = cfg.fireAudio;
                audioS.Play();
            }
            else
            {
                audioS.Stop();
            }
        }
    }

    public void PlayRechargeSound()
    {
        if (audioS != null && cfg.rechargeAudio != null)
        {
            audioS.PlayOneShot(cfg.rechargeAudio);
        }
    }

}
