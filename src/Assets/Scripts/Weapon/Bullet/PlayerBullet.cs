/*
 * Player projectile launched from a fire point along its right axis at the configured speed. On
 * collision it records the first contact point. A Wall layer hit shows a wall effect. An Enemy
 * layer hit takes damage from the item effect times the config ratio, shows the hit and applies
 * it. HitEnemyDead streams the deaths of enemies this bullet strikes until it is disabled.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class PlayerBullet : MonoBehaviour {
    public BulletCfg cfg;

    public Rigidbody2D rb;

    private Vector3 hitPt = Vector3.zero;

    public void Fly(Transform firePt)
    {
        transform.position = firePt.position;
        transform.rotation = firePt.rotation;

        rb.velocity = firePt.right * cfg.speed;
    }

    private void OnCollisionEnter2D(Collision2D other) {

        if (other.contacts.Length > 0) {
            // Only x and y are copied, so z stays 0; with no contacts the previous point is
            // reused.
            hitPt.x = other.contacts[0].point.x;
            hitPt.y = other.contacts[0].point.y;
        }

        if (other.gameObject.layer == LayerMask.NameToLayer("Wall"))
        {
            cfg.ShowHitWall(hitPt);
        } else if(other.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            EnemyController enemy = other.gameObject.GetComponent<EnemyController>();

            float attack = PlayerItem.Instance.StickEffect(enemy) * cfg.damageRatio;

            if (other.contacts != null && other.contacts.Length > 0)
            {
                cfg.ShowHitEnemy(other.contacts[0]);
            }

            enemy.OnAttacked(attack);
        }
    }

    
    public IObservable<EnemyController> HitEnemyDead() {
        return gameObject.OnCollisionEnter2DAsObservable()
            .Where(col=>col.gameObject.layer == LayerMask.NameToLayer("Enemy"))
            .SelectMany(col=>col.gameObject.GetComponent<EnemyController>().ObserveDeath())
            .TakeUntilDisable(this);
    }
}
