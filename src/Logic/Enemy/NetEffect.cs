/*
 * Net area attack: Hit finds up to ten colliders within searchRadius that pass the filter and
 * applies PlayerItem's net damage to each one's EnemyController.
 */
using UnityEngine;
using DG.Tweening;

public class NetEffect : MonoBehaviour
{
    public ContactFilter2D filter2D;
    public float searchRadius=5;
    RaycastHit2D[] hit2Ds=new RaycastHit2D[10];
    public void Hit()
    {
        // Zero direction and zero distance make the cast an overlap test at the current position.
        var num = Physics2D.CircleCast(transform.position, searchRadius, Vector2.zero, filter2D, hit2Ds,0);
        if(num>0)
        {
            for(int i=0;i<num;i++)
            {
                EnemyController enemy=hit2Ds[i].rigidbody.GetComponent<EnemyController>();
                OnHitEnemy(enemy);
            }
        }
    }

    void OnHitEnemy(EnemyController enemy)
    {
        float damage=PlayerItem.Instance.NetDamage();
        enemy.OnAttacked(damage);
    }
}
