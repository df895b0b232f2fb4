/*
 * Enemy weapon that cools down, aims at the player and fires through its EnemyWeaponCfg. Init
 * reads EnemyMove.stateStream, so EnemyMove.Init must run first. coolPercent rises toward 1 on
 * each stay tick while the enemy is active. The weapon fires when cooling is full and the move
 * state is attackState. Firing resets cooling to 0.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class EnemyWeapon : MonoBehaviour
{
    public MoveState attackState;
    public Transform weapon;
    public Transform firePoint;
    private EnemyWeaponCfg cfg;
    private EnemyMove enemyMove;
    [HideInInspector]
    public Animator anim;


    private FloatReactiveProperty coolPercent = new FloatReactiveProperty(1);
    private float coolSpeed;
    [HideInInspector]
    public AudioSource aSource;

    [HideInInspector]
    public EnemyController controller;

    public void Init(EnemyController acontroller, EnemyWeaponCfg acfg)
    {
        controller = acontroller;

        cfg = acfg;
        aSource = controller.aSource;
        enemyMove = GetComponent<EnemyMove>();
        anim = GetComponentInChildren<Animator>();

        cfg.Init(this);

        // 冷却系统
        coolSpeed = 1f / cfg.attackCoolTime;

        cfg.gameStatus.stayStream.TakeWhile(_ => controller.hp.Value > 0)
                                 .Where(_ => coolPercent.Value < 1f && controller.state.Value == EnemyState.active)
                                 .Subscribe(_ => OnCooling())
                                 .AddTo(controller.disposables)
                                 .AddTo(this);

        // CombineLatest re-checks on every coolPercent or state change, so a full bar fires as
        // soon as the attack state arrives.
        coolPercent.CombineLatest(enemyMove.stateStream, (p, s) => CanAttack(p, s))
                   .Where(s => s)
                   .Subscribe(_ =>
                   {
                       Fire();
                   })
                   .AddTo(controller.disposables)
                   .AddTo(this);


        cfg.gameStatus.stayStream.TakeWhile(_ => controller.hp.Value > 0)
                                 .Subscribe(_ => RotateUpdate())
                                 .AddTo(controller.disposables)
                                 .AddTo(this);
    }

    public bool CanAttack(float coolPer, MoveState state)
    {
        // Comparing to exactly 1 works because OnCooling clamps the value to 1.
        return (coolPer == 1 && state == attackState);
    }

    private void OnCooling()
    {
        coolPercent.Value = Mathf.Clamp01(coolPercent.Value + Time.deltaTime * coolSpeed);
    }

    private void Fire()
    {
        coolPercent.Value = 0;
        cfg.Fire(this);
    }

    // 旋转武器
    private void RotateUpdate()
    {
        var playerDir = Utility.Direction(cfg.playerPos.prop.Value, enemyMove.transform.position);
        // Crossing forward with the player direction turns that direction 90 degrees. Using the
        // result as the up axis makes the weapon's local x axis point along the player direction.
        var upDir = Vector3.Cross(Vector3.forward, playerDir);
        weapon.localRotation = Quaternion.LookRotation(Vector3.forward, upDir);
    }
}
