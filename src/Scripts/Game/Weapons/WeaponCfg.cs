/*
 * Base for weapon configs: as an ItemCfg it can be held like an item, and it holds fire rate,
 * ammo, shake and sound settings, leaving firing, setup and aiming to each weapon type.
 */
using UniRx;
using UnityEngine;


public abstract class WeaponCfg : ItemCfg
{

    public Weapon weaponPrefab;
    public float fireInterval = 0.1f;
    public int clipBulletNum = 10;
    public int maxBulletNum = 100;

    public float reFullTime = 0.2f;

    public CameraShakeValue cameraShake;

    public AudioClip fireAudio;
    public AudioClip rechargeAudio;

    public abstract void Fire(Weapon gun);

    public abstract void Init(Weapon gun);

    public abstract void RotationUpdate(Vector3 dir, Weapon gun);
}
