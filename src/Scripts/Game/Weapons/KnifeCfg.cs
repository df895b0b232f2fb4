/*
 * Makes a melee hit by sweeping a circle forward from the weapon and damaging what it meets, then
 * showing the hit effect from the bullet config. Damage is the player's stick-adjusted damage
 * times the bullet config's damageRatio.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "KnifeCfg", menuName = "Weapon/KnifeCfg", order = 0)]
public class KnifeCfg : WeaponCfg
{
    public BulletCfg knifeBulletCfg;

    public ContactFilter2D filter2D;
    public float hitRange = 1f;
    public float hitRadius = 0.5f;
    /// <summary>
    /// With room for one result, the cast reports at most one hit, so the loop below runs at most
    /// once.
    /// </summary>
    RaycastHit2D[] hit2Ds = new RaycastHit2D[1];
    Vector3 gunDir = Vector3.zero;

    public override float EffectRatio(int itemCount)
    {
        return itemCount;
    }

    public override void Fire(Weapon weapon)
    {
        // Draws the swept area for one second in the editor: a centre line to the far edge of the
        // circle, and two edge lines offset by the radius.
        Debug.DrawRay(weapon.transform.position, weapon.transform.right * (hitRange + hitRadius), Color.red, 1f);
        Debug.DrawRay(weapon.transform.position + hitRadius * weapon.transform.up, weapon.transform.right * hitRange, Color.red, 1f);
        Debug.DrawRay(weapon.transform.position - hitRadius * weapon.transform.up, weapon.transform.right * hitRange, Color.red, 1f);
        // Sweeps a circle of hitRadius from the weapon along its right axis for hitRange, keeping
        // only colliders that pass filter2D.
        int enemyCount = Physics2D.CircleCast(weapon.transform.position, hitRadius, weapon.transform.right, filter2D, hit2Ds, hitRange);
        if (enemyCount > 0)
        {
            for (int i = 0; i < enemyCount; i++)
            {
                // Assumes the hit collider has an attached Rigidbody2D carrying an
                // EnemyController.
                EnemyController enemy = hit2Ds[i].rigidbody.GetComponent<EnemyController>();
                // Example: base damage 10 with no stick effect and damageRatio 2 deals 20.
                float damage = PlayerItem.Instance.StickEffect(enemy) * knifeBulletCfg.damageRatio;
                enemy.OnAttacked(damage);
                knifeBulletCfg.ShowKnifeHitEnemy(hit2Ds[i]);
            }
        }
    }

    public override void Init(Weapon gun)
    {
        // Sets up the shared hit-effect pools before the first swing.
        this.knifeBulletCfg.Init();
    }
    public override void RotationUpdate(Vector3 gundir, Weapon gun)
    {
        Vector3 direction = Vector3.Cross(Vector3.forward, gundir);
        gun.transform.localRotation = Quaternion.LookRotation(Vector3.forward, direction);
    }
}
