/*
 * Holds a bullet type's numbers and the pooled hit effects it spawns when it strikes a wall or an
 * enemy. Init creates each pool once and preloads three instances. The Show methods rent an
 * effect, hand it its pool so it can return itself, and place it at the contact point.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;


/// <summary>
/// As a ScriptableObject asset it is shared by every weapon that refers to it, so its pools are
/// shared too.
/// </summary>
[CreateAssetMenu(fileName = "BulletCfg", menuName = "Weapon/BulletCfg", order = 0)]
public class BulletCfg : ScriptableObject
{
    public float timeBeforeFire = 0f;
    public AnimEffect shotEnemyPrefab;
    public AnimEffect shotWallPrefab;

    public ObjectPooler<AnimEffect> shotEnemyPooler;
    public ObjectPooler<AnimEffect> shotWallPooler;

    public float speed = 10f;
    public float mass = 1f;
    public float damageRatio = 1f;

    public int numPerFire = 1;
    public float maxDistance = 10f;

    public void Init()
    {
        // The null checks make Init safe to call from several weapons; only the first call builds
        // the pools.
        if (shotWallPooler == null)
        {
            shotWallPooler = new ObjectPooler<AnimEffect>(shotWallPrefab);
            shotWallPooler.PreloadAsync(3, 3).Subscribe();
        }
        if (shotEnemyPooler == null)
        {
            shotEnemyPooler = new ObjectPooler<AnimEffect>(shotEnemyPrefab);
            shotEnemyPooler.PreloadAsync(3, 3).Subscribe();
        }
    }

    public void ShowHitWall(Vector3 pos)
    {
        AnimEffect shot = shotWallPooler.Rent();
        // Passing the pool lets the effect return itself when it finishes.
        shot.Init(shotWallPooler);
        shot.transform.position = pos;
    }

    public void ShowHitEnemy(ContactPoint2D contact)
    {
        AnimEffect shot = shotEnemyPooler.Rent();
        shot.Init(shotEnemyPooler);
        shot.transform.position = contact.point;
        // Points the effect's up axis along the surface normal, so the spark faces away from the
        // hit surface.
        shot.transform.rotation = Quaternion.LookRotation(Vector3.forward, contact.normal);
    }

    /// <summary>
    /// Same as ShowHitEnemy but placed from a cast hit, which melee attacks use instead of a
    /// collision contact.
    /// </summary>
    public void ShowKnifeHitEnemy(RaycastHit2D hit2d)
    {
        AnimEffect shot = shotEnemyPooler.Rent();
        shot.Init(shotEnemyPooler);
        shot.transform.position = hit2d.point;
        shot.transform.rotation = Quaternion.LookRotation(Vector3.forward, hit2d.normal);
    }
}
