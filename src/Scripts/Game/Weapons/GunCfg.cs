/*
 * Fires pooled bullets for a gun. Init builds the bullet pool once per config asset and sets up
 * the bullet's own hit-effect pools. Each shot rents a bullet, arms three ways to give it back to
 * the pool, and launches it from the weapon's fire point. RotationUpdate turns the weapon so its
 * local right axis points along the aim direction.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "GunCfg", menuName = "Weapon/GunCfg", order = 0)]
public class GunCfg : WeaponCfg
{
    public PlayerBullet bulletPrefab;
    ObjectPooler<PlayerBullet> bulletPooler;
    public override void Init(Weapon gun)
    {
        // The pool lives on the shared asset, so only the first weapon using this config creates
        // it.
        if (bulletPooler == null)
        {
            bulletPooler = new ObjectPooler<PlayerBullet>(bulletPrefab);
            bulletPooler.PreloadAsync(3, 3).Subscribe();
            bulletPrefab.cfg.Init();
        }
    }

    public override float EffectRatio(int itemCount)
    {
        // Each copy counts as one, so three copies give a ratio of 3.
        return itemCount;
    }

    public override void Fire(Weapon gun)
    {
        // Each return path ends when the bullet is disabled, so whichever fires first leaves no
        // stale timer or listener to return the bullet a second time.
        PlayerBullet bullet = bulletPooler.Rent();
        //按一定时间返回
        Observable.Timer(TimeSpan.FromSeconds(3))
            .TakeUntilDisable(bullet)
            .Subscribe(_ =>
            {
                bulletPooler.Return(bullet);
            });
        //碰撞返回
        bullet.OnCollisionEnter2DAsObservable()
            .TakeUntilDisable(bullet)
            .Subscribe(_ =>
            {
                bulletPooler.Return(bullet);
            });

        //重开返回
        MessageBroker.Default.Receive<GameState>()
            .Where(s => (s == GameState.Restart || s == GameState.PreLoading))
            .TakeUntilDisable(bullet)
            .Subscribe(_ =>
            {
                bulletPooler.Return(bullet);
            });

        bullet.Fly(gun.firePoint);
    }


    public override void RotationUpdate(Vector3 gunDir, Weapon gun)
    {
        // Crossing forward with the aim gives its perpendicular: aiming (1,0,0) gives an up of
        // (0,1,0). Using that as up makes local right match the aim, whether the aim is right or
        // left.
        Vector3 direction = Vector3.Cross(Vector3.forward, gunDir);
        gun.transform.localRotation = Quaternion.LookRotation(Vector3.forward, direction);

    }
}
