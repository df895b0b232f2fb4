/*
 * Pooled enemy that owns health and lifecycle state, plus the disposables its move and weapon
 * components also use. Init must run after each rent: it resets hp from cfg, wires EnemyMove and
 * EnemyWeapon, and subscribes handlers for death, restart and map enable/disable. When hp first
 * reaches zero, OnDead plays the death effects, and cfg.deadDelayTime later the enemy goes back to
 * cfg. OnBeforeReturn clears every subscription so the next Init starts clean.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;

public class EnemyController : PoolableBase
{
    public EnemyCfg cfg;

    public FloatReactiveProperty hp = new FloatReactiveProperty(10);
    public AudioSource aSource;
    public Animator anim;
    public ReactiveProperty<EnemyState> state = new ReactiveProperty<EnemyState>(EnemyState.InPool);
    private Rigidbody2D rb;
    private EnemyMove moveCtrl;
    private EnemyWeapon weapon;
    private Vector3 storePos = new Vector3(1000, 5, 0);
    /// <summary>
    /// EnemyMove and EnemyWeapon add their subscriptions here too, so one Clear stops them all
    /// together.
    /// </summary>
    public CompositeDisposable disposables = new CompositeDisposable();
    public void OnAttacked(float attack)
    {
        // prevHP makes the shown number match the damage actually applied. Example: attack 10 with
        // a big-attack ratio of 0.5 removes 15 hp and shows 15 in yellow.
        float prevHP = hp.Value;
        Color hurtColor = Color.white;
        if (PlayerItem.Instance.IsBigAttack())
        {
            float realAttack = attack * (1 + PlayerItem.Instance.BigAttackRatio());
            hp.Value -= realAttack;
            hurtColor = Color.yellow;
        }
        else
        {
            hp.Value -= attack;
        }

        PlayerItem.Instance.SuckBlood();

        float stunTime = PlayerItem.Instance.StunEffect();
        if (stunTime > 0f)
        {
            rb.velocity = Vector2.zero;
            // Stun blocks movement through ControlableStream. The restoring timer lives in
            // disposables, so it is cancelled if the enemy is returned first.
            moveCtrl.ControlableStream.Value = false;
            Observable.Timer(TimeSpan.FromSeconds(stunTime))
                .Subscribe(_ => moveCtrl.ControlableStream.Value = true)
                .AddTo(disposables);
        }

        // 打印伤害
        cfg.ShowHurtText(Mathf.RoundToInt(prevHP - hp.Value), transform.position, hurtColor);

        GetComponentInChildren<EnemyFlash>().HitFlash();
        aSource.PlayOneShot(cfg.behitSound);
    }

    // death_effect
    public IObservable<EnemyController> ObserveDeath()
    {
        // First completes after the first time hp is at or below zero, so each subscriber receives
        // this enemy once.
        return hp.Select(h => h <= 0f)
                 .Where(r => r)
                 .Select(t => this)
                 .First();
    }

    public void StoreFrozeon()
    {
        transform.position = storePos;
    }

    public virtual void Init(Vector3 pos, MapManager map)
    {
        hp.Value = cfg.hp;
        rb = GetComponent<Rigidbody2D>();
        moveCtrl = GetComponent<EnemyMove>();
        weapon = GetComponent<EnemyWeapon>();

        rb.mass = cfg.mass;

        moveCtrl.Init(this, cfg.moveCfg);
        weapon.Init(this, cfg.weaponCfg);

        transform.position = pos;
        transform.parent = map.transform;

        // The same death signal drives both the immediate OnDead and the delayed pool return.
        // Because of First, each subscription fires at most once.
        var OnDead = hp.Select(h => h <= 0f)
                            .Where(r => r)
                            .First();

        OnDead.Subscribe(_ =>
        {
            this.OnDead();
        }, ex => { })
        .AddTo(disposables);


        OnDead.Delay(System.TimeSpan.FromSeconds(cfg.deadDelayTime))
              .Subscribe(_ =>
              {
                  cfg.Return(this);
              }, ex => { })
              .AddTo(disposables);


        // Restart or PreLoading messages send this enemy back to its pool whether it is alive or
        // dead.
        MessageBroker.Default.Receive<GameState>()
            .Where(s => s == GameState.Restart || s == GameState.PreLoading)
            .Subscribe(_ =>
            {
                cfg.Return(this);
            }, ex => { })
            .AddTo(disposables);


        // 地图关闭 设置为sleep
        map.OnDisableAsObservable()
            .Subscribe(_ =>
            {
                OnMapDisable();
            })
            .AddTo(disposables);

        map.OnEnableAsObservable()
            .Subscribe(_ =>
            {
                OnMapEnable();
            })
            .AddTo(disposables);
    }

    private void OnMapDisable()
    {
        // Only active enemies go to sleep, so dead or pooled enemies keep their state when the map
        // hides; OnMapEnable likewise wakes only sleeping ones.
        if (state.Value == EnemyState.active)
        {
            state.Value = EnemyState.sleep;
        }
    }

    private void OnMapEnable()
    {
        if (state.Value == EnemyState.sleep)
        {
            state.Value = EnemyState.active;
        }
    }

    protected virtual void OnDead()
    {
        rb.velocity = Vector2.zero;

        anim.SetTrigger("die");
        state.Value = EnemyState.dead;
        if (cfg.item != null)
        {
            cfg.item.PutItem(transform.position);
        }

        // Experience is granted once per death, because OnDead runs from the First-limited death
        // signal.
        cfg.playerExp.prop.Value += cfg.exp;

        // play sound
        aSource.PlayOneShot(cfg.deadSound);

        // ondead bomb
        var player = PlayerItem.Instance;
        if (player.HasCfg(typeof(DeadBombCfg)))
        {
            player.DeadBomb(this);
        }
    }

    public override void OnBeforeRent()
    {
        state.Value = EnemyState.active;
    }

    public override void OnBeforeReturn()
    {
        state.Value = EnemyState.InPool;
        // Clear disposes the current subscriptions but keeps the container usable for the next
        // Init.
        disposables.Clear();
    }

    private void OnDestroy()
    {
        disposables.Clear();
    }
}
