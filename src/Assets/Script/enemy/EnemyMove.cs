/*
 * Drives an enemy's velocity from movement states chosen by utility, and freezes the enemy when it
 * is hit. Init, called by EnemyController, turns the player distance into a stream of the
 * highest-scoring MoveState. Each time the state changes, it switches to that state's vector
 * stream. Each vector is written to the rigidbody only while ControlableStream is true and the
 * enemy is active. Bullet and bomb hits turn ControlableStream off for a while, which also pauses
 * state selection. EnemyWeapon reads stateStream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System.Linq;

public class EnemyMove : MonoBehaviour
{
    [HideInInspector]
    public Rigidbody2D rb;
    [HideInInspector]
    public EnemyMoveCfg cfg;
    [HideInInspector]
    public Animator anim;

    private EnemyController controller;
    public ReactiveProperty<Vector2> speedVectorStream;
    public ReactiveProperty<MoveState> stateStream;
    public MoveState[] states;
    public BoolReactiveProperty ControlableStream = new BoolReactiveProperty(true);

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponentInChildren<Animator>();
    }

    public void Init(EnemyController acontroller, EnemyMoveCfg acfg)
    {
        controller = acontroller;
        cfg = acfg;
        ControlableStream.Value = true;


        // Distances count only while the enemy is active and controllable. DistinctUntilChanged
        // stops a repeated state from restarting its stream, and TakeWhile ends selection at
        // death.
        stateStream = PlayerDistanceStream()
            .Where(_ => acontroller.state.Value == EnemyState.active)
            .Select(d => ChooseStateBaseOnUtility(d))
            .DistinctUntilChanged()
            .TakeWhile(_ => controller.hp.Value > 0f)
            .ToReactiveProperty()
            .AddTo(controller.disposables);

        // A ReactiveProperty replays its current value on subscribe, so Skip(1) ensures each
        // state's stream runs until the next state arrives. Only one state drives velocity at a
        // time.
        speedVectorStream = stateStream.SelectMany(t =>
                                       t.MoveVectorStream(this)
                                       .TakeUntil(stateStream.Skip(1)))
                                       .ToReactiveProperty()
                                       .AddTo(controller.disposables);

        speedVectorStream.Subscribe(v => SetVelocity(v))
                         .AddTo(controller.disposables)
                         .AddTo(controller);

        var hitByBullet = HitByBulletStream();
        // SelectMany starts a separate OnHitByBullet coroutine for every bullet collision.
        hitByBullet.SelectMany(OnHitByBullet)
                     .Subscribe()
                     .AddTo(controller.disposables)
                     .AddTo(controller);
    }

    /// get the max utility state
    private MoveState ChooseStateBaseOnUtility(float d)
    {
        // OrderByDescending is stable, so ties keep the order of the states array. An empty array
        // makes First throw.
        return states.OrderByDescending(s => s.ComputeDistanceUtility(d)).First();
    }


    public IObservable<Collision2D> HitByBulletStream()
    {
        return gameObject.OnCollisionEnter2DAsObservable()
                         .Where(col => CheckLayer(col, "Bullet") && controller.hp.Value > 0f);
    }
    public IObservable<Collision2D> HitWallStream()
    {
        return gameObject.OnCollisionEnter2DAsObservable()
                         .Where(col => CheckLayer(col, "Wall"));
    }

    /// action : 冻结效果
    private IEnumerator OnHitByBullet()
    {
        // SetVelocity ignores vectors while ControlableStream is false, so velocity is zeroed here
        // to stop the enemy during the freeze.
        rb.velocity = Vector2.zero;
        anim.SetBool("behit", true);
        ControlableStream.Value = false;
        yield return new WaitForSeconds(cfg.frozenTime);

        ControlableStream.Value = true;
        anim.SetBool("behit", false);
    }

    public void HitByBomb()
    {
        if (controller.hp.Value > 0f)
        {
            Observable.FromCoroutine(OnHitByBomb).TakeUntilDisable(this)
                                                 .Subscribe()
                                                 .AddTo(controller.disposables);
        }
    }

    /// action : 冻结效果
    private IEnumerator OnHitByBomb()
    {

        // Velocity is left untouched so the blast's knockback impulse still moves the enemy. The
        // freeze lasts twice frozenTime.
        anim.SetBool("behit", true);
        ControlableStream.Value = false;
        yield return new WaitForSeconds(cfg.frozenTime * 2);

        ControlableStream.Value = true;
        anim.SetBool("behit", false);
    }

    private bool CheckLayer(Collision2D col, string layerName)
    {
        return col.gameObject.layer == LayerMask.NameToLayer(layerName);
    }

    // 处理速度向量
    private void SetVelocity(Vector2 v)
    {
        // 受到子弹攻击
        if (ControlableStream.Value && controller.state.Value == EnemyState.active)
        {
            // Example: a unit direction with moveSpeed 3 gives a speed of 3, and a zero vector
            // stops the enemy.
            rb.velocity = v * cfg.moveSpeed;

            anim.SetFloat("speed", rb.velocity.magnitude);
            SetAnimDir(rb.velocity);
        }
    }

    public void SetAnimDir(Vector2 vec)
    {
        // When vec.x is zero the x parameter keeps its last sign, so a stopped enemy keeps facing
        // the same way.
        if (ControlableStream.Value)
        {
            if (vec.x > 0)
            {
                anim.SetFloat("x", 1);
            }
            else if (vec.x < 0)
            {
                anim.SetFloat("x", -1);
            }
        }
    }

    // 获取玩家距离流
    public IObservable<float> PlayerDistanceStream()
    {
        // Emits the distance between the enemy and the player whenever either moves. The enemy
        // position is polled every frame. Nothing is emitted while not controllable, so the state
        // cannot change during a freeze.
        return transform.ObserveEveryValueChanged<Transform, Vector3>(tr => tr.position)
                        .CombineLatest(cfg.playerPos.prop, Vector3.Distance)
                        .Where(_ => ControlableStream.Value);
    }

    private float PlayerDistance(Transform p, Transform selfTrans)
    {
        return (p.position - selfTrans.position).magnitude;
    }

    public void SetColor(Color co)
    {
        GetComponent<SpriteRenderer>().color = co;
    }

    public Vector2 PlayerDirection()
    {
        return Utility.Direction(cfg.playerPos.prop.Value, transform.position);
    }
}
