/*
 * Basic enemy gun config: each Fire plays the attack animation and sound and shoots one pooled
 * bullet from the weapon's firePoint. The bullet goes back to the shared pool on its first
 * collision, on a Restart or PreLoading state message, or after 3 s, each subscription ending when
 * the bullet is disabled. The pool is created once per asset in Init, which must run before Fire.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;

[CreateAssetMenu(fileName = "EnemyGunCfg", menuName = "Enemy/EnemyGunCfg", order = 0)]
public class EnemyGunCfg : EnemyWeaponCfg
{
    public ObjectPooler<EnemyBullet> bulletPooler;
    public EnemyBullet bulletPrefab;
    public override void Init(EnemyWeapon weapon)
    {
        if (bulletPooler == null && bulletPrefab != null)
        {
            bulletPooler = new ObjectPooler<EnemyBullet>(bulletPrefab);
            bulletPooler.PreloadAsync(10, 1).Subscribe();
        }
    }
    
    public override void Fire(EnemyWeapon gun)
    {
        gun.anim.SetTrigger("attack");
        if (gun.aSource != null && attackSound != null)
        {
            gun.aSource.PlayOneShot(attackSound);
        }
        var bullet = bulletPooler.Rent();

        if (bullet != null)
        {
            bullet.OnCollisionEnter2DAsObservable()
            .TakeUntilDisable(bullet)
            .Subscribe(_ => {
                bulletPooler.Return(bullet);
            });
            MessageBroker.Default.Receive<GameState>()
            .Where(s=>s == GameState.Restart || s==GameState.PreLoading)
            .TakeUntilDisable(bullet)
            .Subscribe(_ => {
                bulletPooler.Return(bullet);
            });
            Observable.Timer(TimeSpan.FromSeconds(3)).TakeUntilDisable(bullet)
            .Subscribe(_ => {
                bulletPooler.Return(bullet);
            });
            bullet.Fly(gun.firePoint);
        }
    }
    
}
