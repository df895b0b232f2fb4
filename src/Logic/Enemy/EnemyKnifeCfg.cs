/*
 * Melee enemy weapon config: Fire plays the attack animation, pushes the enemy toward the player
 * through its move stream, and after delayTime sweeps a circle of hitRadius forward by hitRange to
 * damage the first thing the filter lets through.
 */
using System;
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "EnemyKnifeCfg", menuName = "Enemy/EnemyKnifeCfg", order = 0)]
public class EnemyKnifeCfg : EnemyWeaponCfg
{
    public float damage;
    public float speedRatio;
    public float delayTime;
    public ContactFilter2D filter2D;
    public float hitRange=1;
    public float hitRadius=0.5f;
    EnemyMove move;
    RaycastHit2D[] hit2Ds=new RaycastHit2D[1];
    public override void Init(EnemyWeapon weapon)
    {
         move=weapon.GetComponent<EnemyMove>();
    }
    public override void Fire(EnemyWeapon weapon)
    {
        weapon.anim.SetTrigger("attack");
        var move = weapon.GetComponent<EnemyMove>();
        var dir = Utility.Direction(playerPos.prop.Value, move.transform.position);
        move.speedVectorStream.Value = dir * speedRatio;
        Observable.Timer(TimeSpan.FromSeconds(delayTime))
        .Subscribe(_=> {
            RealAttack(weapon,dir);
        })
        .AddTo(weapon.controller.disposables);
    }

    void RealAttack(EnemyWeapon weapon, Vector2 dir)
    {
        if (attackSound !=null && weapon.aSource != null)
        {
            weapon.aSource.PlayOneShot(attackSound);
        }
        Debug.DrawRay(weapon.transform.position,dir*(hitRange+hitRadius),Color.red,1);
        // Cross with forward gives the in-plane perpendicular, so dir (1,0) gives (0,-1); the rays
        // draw the swept strip's centre and both edges for one second in the editor.
        var cross=Vector3.Cross(dir,Vector3.forward);
        Debug.DrawRay(weapon.transform.position+hitRadius*cross,dir*hitRange,Color.red,1);
        Debug.DrawRay(weapon.transform.position-hitRadius*cross,dir*hitRange,Color.red,1);
        // The one-slot buffer means at most one target is hit per swing.
        var num = Physics2D.CircleCast(weapon.transform.position, hitRadius,dir, filter2D, hit2Ds, hitRange);
        if(num>0)
        {
            var hit=hit2Ds[0].rigidbody.GetComponent<IHitable>();
            hit.OnHit(damage);
        }
    }
}
