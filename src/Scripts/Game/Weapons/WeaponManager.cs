/*
 * Fires the current weapon while fire is held and reloads it when its clip runs out. Start watches
 * gameStatus.stayStream and fires on a tick when fire is pressed, a weapon is equipped, its clip
 * is above zero and the fire interval has passed. AddWeapon swaps in a new weapon and watches its
 * clip, and Recharge refills it after reFullTime while the player's recharge object is shown.
 */
using System;
using UniRx;
using UnityEngine;

public class WeaponManager : MonoBehaviour
{
    public static WeaponManager Instance;
    public Transform guntrans;
    public GameStatus gameStatus;
    public BoolValue firePress;
    public ReactiveProperty<Weapon> weapon = new ReactiveProperty<Weapon>();

    private float nextFireTime;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // 按住开火 按射速发射
        gameStatus.stayStream
            .Where(_ => firePress.prop.Value && weapon.Value != null && weapon.Value.clipNum.Value > 0 && Time.time >= nextFireTime)
            .Subscribe(_ => Fire())
            .AddTo(this);
    }

    private void Fire()
    {
        // The next shot comes no earlier than fireInterval from now, 0.25 s for the gun.
        nextFireTime = Time.time + weapon.Value.cfg.fireInterval;
        weapon.Value.Fire();
    }

    public void AddWeapon(WeaponCfg cfg)
    {
        Reset();
        // Reset destroys the old weapon first, which ends its clip and reload subscriptions, since
        // they are added to that weapon.
        Weapon w = Instantiate(cfg.weaponPrefab, guntrans);
        w.Init(this);
        weapon.Value = w;

        // 弹夹空了 换弹
        w.clipNum.Where(n => n <= 0)
            .Subscribe(_ => Recharge(w))
            .AddTo(w);
    }

    private void Recharge(Weapon w)
    {
        PlayerControl.Instance.recharge.SetActive(true);
        // After reFullTime seconds the clip is set back to clipBulletNum: 6 after 1 s for the gun.
        Observable.Timer(TimeSpan.FromSeconds(w.cfg.reFullTime))
            .Subscribe(_ =>
            {
                w.clipNum.Value = w.cfg.clipBulletNum;
                w.PlayRechargeSound();
                PlayerControl.Instance.recharge.SetActive(false);
            })
            .AddTo(w);
    }

    public void Reset()
    {
        if (weapon.Value != null)
        {
            Destroy(weapon.Value.gameObject);
        }
        weapon.Value = null;
    }
}
