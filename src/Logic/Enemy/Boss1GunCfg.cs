/*
 * Boss weapon config that picks one of two attacks by weighted random choice and fires pooled
 * bullets. Attack 1 plays the attack animation, waits attack1delay, then fires attack1bulletNum
 * bullets 0.1 s apart from the attack1firept child, each placed at its own slot on a small circle.
 * Attack 2 plays the boss timeline, slides the boss, shakes the camera and then fires a full ring
 * of attack2bulletNum bullets at once. Every bullet goes through FlyOneBullet, which arranges its
 * return to the shared pool, and the timers are added to the controller's disposables.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;
using System;

[CreateAssetMenu(fileName = "Boss1GunCfg", menuName = "Enemy/Boss1GunCfg", order = 0)]
public class Boss1GunCfg : EnemyWeaponCfg
{
    public AudioClip attack2Sound;
    public ObjectPooler<EnemyBullet> bulletPooler;
    public EnemyBullet bulletPrefab;
    public int attack1weight=1;
    public int attack2weight=1;
    public int attack1bulletNum = 8;
    public int attack2bulletNum = 20;
    public float attack1delay=0.6f;
    public CameraShakeValue bossAttack1Shake;
    public CameraShakeValue bossAttack2Shake;
    public override void Init(EnemyWeapon weapon)
    {
        // Creates the pool only when none exists and a prefab is set, so later Init calls on this
        // same asset reuse it; the preload must be subscribed to start.
        if (bulletPooler == null && bulletPrefab != null)
        {
            bulletPooler = new ObjectPooler<EnemyBullet>(bulletPrefab);
            bulletPooler.PreloadAsync(10, 1).Subscribe();
        }
    }
    
    public override void Fire(EnemyWeapon gun)
    {
        // Random.Range with ints excludes the upper bound: with weights 1 and 3 it yields 0 to 3,
        // and only 0 is below attack1weight, so attack 1 runs one time in four.
        int attackType=UnityEngine.Random.Range(0,attack1weight+attack2weight);
        if(attackType<attack1weight)
        {
            attack1(gun);
        }
        else
        {
            attack2(gun);
        }
    }

    void attack1(EnemyWeapon gun)
    {
        gun.anim.SetTrigger("attack");
        Observable.Timer(TimeSpan.FromSeconds(attack1delay))
        .Subscribe(_=> {
            Attack1fire(gun);
        })
        .AddTo(gun.controller.disposables);
    }

    void Attack1fire(EnemyWeapon gun)
    {
        gun.weapon=gun.transform.Find("BossBody/attack1firept");
        Observable.Interval(TimeSpan.FromSeconds(0.1f))
        .Take(attack1bulletNum)
        .Subscribe(n=> {
            Attack1FireOne(gun,(int)n);
        })
        .AddTo(gun.controller.disposables);
    }

    void Attack1FireOne(EnemyWeapon gun,int i) {
        if (gun.aSource != null && gun.gameObject.activeSelf && attackSound != null)
        {
            gun.aSource.PlayOneShot(attackSound);
        }
        var bullet = bulletPooler.Rent();
        // Radius 0.1 with slot i of attack1bulletNum: for 8 bullets each shot sits 45 degrees
        // clockwise from the last, so the volley sweeps a full circle.
        PutOneItem(bullet.gameObject, 0.1f, gun.weapon, attack1bulletNum, i);
        bossAttack1Shake.Shake(bullet.transform.right);

        FlyOneBullet(bullet);
    }

    void attack2(EnemyWeapon gun)
    {
        gun.weapon = gun.transform.Find("BossBody/attack2firept");
        gun.GetComponent<UnityEngine.Playables.PlayableDirector>().Play();
        // Steps run in sequence: 0.8 s wait, then the move-and-shake coroutine, then the ring
        // shot; both coroutines read the gun.weapon set above.
        Observable.Timer(TimeSpan.FromSeconds(0.8f))
        .SelectMany(MoveThenShakeCamera(gun))
         .SelectMany(Attack2Fire(gun))
        .Subscribe()
        .AddTo(gun.controller.disposables);
        
    }

    IEnumerator MoveThenShakeCamera(EnemyWeapon gun)
    {
        gun.transform.DOMove(gun.transform.position+UnityEngine.Random.Range(0f,20f)*gun.weapon.right, 0.8f);
        yield return new WaitForSeconds(0.6f);
        
        bossAttack2Shake.Shake(Vector3.one);
        if (gun.aSource != null && attack2Sound != null)
        {
            gun.aSource.PlayOneShot(attack2Sound);
        }
    }

    IEnumerator Attack2Fire(EnemyWeapon gun)
    {
        yield return new WaitForSeconds(0.6f);
        List<EnemyBullet> bullets=new List<EnemyBullet>();
        for (int i = 0; i < attack2bulletNum; i++)
        {
            var bullet = bulletPooler.Rent();
            bullets.Add(bullet);
        }
        MakeItemsOnCircle(bullets.ToArray(), 1, gun.weapon, attack2bulletNum);
        bullets.ForEach(bullet => {
            FlyOneBullet(bullet);
        });
    }

    IEnumerator Attack2Coroutine()
    {
        yield return new WaitForSeconds(1);
    }

    void FlyOneBullet(EnemyBullet bullet)
    {
        // A bullet returns to the pool on its first collision, on a Restart or PreLoading state
        // message, or after 5 s; each subscription ends once the bullet is disabled.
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
            Observable.Timer(TimeSpan.FromSeconds(5)).TakeUntilDisable(bullet)
            .Subscribe(_ => {
                bulletPooler.Return(bullet);
            });
            // The bullet's own transform is passed, so Fly keeps the pose PutOneItem set and
            // launches along its right axis.
            bullet.Fly(bullet.transform);
        }
    }
  void MakeItemsOnCircle(EnemyBullet[] gameObjcects, float radius, Transform center, int count)
        {
        for (int i = 0; i < gameObjcects.Length; i++)
        {
            var gameObject=gameObjcects[i];
            PutOneItem(gameObject.gameObject, radius, center, count, i);
        }
    }

    static void PutOneItem(GameObject obj, float radius, Transform center, int count, int i)
    {
        // Slot angle in radians; position uses (sin, cos), so slot 0 is straight above the center
        // and later slots go clockwise. With the center at z rotation 0, slot 0 gets z 90 (right
        // axis up) and a quarter-round slot gets 0 (right axis right), so each faces away from the
        // center.
        float every = 2 * i * Mathf.PI / count;
        obj.transform.position = center.position + new Vector3(Mathf.Sin(every), Mathf.Cos(every), 0) * radius;
        obj.transform.rotation = Quaternion.Euler(0, 0, center.eulerAngles.z + 90 - every * 180 / Mathf.PI);
    }
}
