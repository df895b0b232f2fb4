/*
 * Enemy projectile that launches from a fire point's pose at the configured speed and deals its
 * damage to an IHitable it strikes on the Player layer.
 */
using UnityEngine;

public class EnemyBullet:MonoBehaviour
{
    public EnemyBulletCfg cfg;
    public Rigidbody2D rb;
    public void Fly(Transform firePt)
    {
        transform.position=firePt.position;
        transform.rotation=firePt.rotation;
        rb.velocity=firePt.right*cfg.speed;
    }
    void OnCollisionEnter2D(Collision2D other) {
        if(other.gameObject.layer==LayerMask.NameToLayer("Player"))
        {
            var hit = other.rigidbody.GetComponent<IHitable>();
            if (hit != null)
            {
                hit.OnHit(cfg.damage);
            }
        }
    }
}
