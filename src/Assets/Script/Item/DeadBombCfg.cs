/*
 * A ScriptableObject item config that spawns a pooled blast animation at a point and then pushes,
 * damages and stuns each living enemy the blast finds within bombRadius. Init registers the config
 * with the player and creates the effect pool on its first call only. DeadEffect must therefore
 * run only after some Init.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenuAttribute(fileName = "DeadBombCfg", menuName = "Item/DeadBombCfg", order = 0)]
public class DeadBombCfg : ItemCfg
{
    public float bombRadius = 1f;
    public float bombForce = 5f;
    public ContactFilter2D filter2D;
    public float effectRatio = 0.2f;
    public float nextRatio = 0.1f;
    /// <summary>
    /// Reused hit buffer: CircleCast fills at most its length, so one blast affects at most 10
    /// bodies.
    /// </summary>
    private RaycastHit2D[] hit2Ds = new RaycastHit2D[10];
    private ObjectPooler<AnimEffect> bombEffectPool;
    public AnimEffect bombPrefab;

    public override float EffectRatio(int itemCount)
    {
        // Example: with the defaults, 3 items give 0.2 + 0.1 * 2 = 0.4.
        return effectRatio + nextRatio * (itemCount - 1);
    }

    public void DeadEffect(Vector3 pos, float damage)
    {
        var bomb = bombEffectPool.Rent();
        bomb.Init(bombEffectPool);
        bomb.transform.position = pos;

        // 计算冲击波物品
        var hitCount = Physics2D.CircleCast(pos, bombRadius, Vector2.zero, filter2D, hit2Ds, 0f);
        if (hitCount > 0)
        {
            for (int i = 0; i < hitCount; i++)
            {
                var rb = hit2Ds[i].rigidbody;
                // Enemies already at zero hp are skipped, so a corpse is neither pushed nor
                // damaged again.
                if (rb.GetComponent<EnemyController>().hp.Value <= 0f) continue;
                rb.AddForce(Utility.Direction(rb.transform.position, pos) * bombForce, ForceMode2D.Impulse);
                rb.GetComponent<EnemyController>().OnAttacked(damage);

                rb.GetComponent<EnemyMove>().HitByBomb();
            }
        }
    }

    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(DeadBombCfg)] = this;
        if (bombEffectPool == null)
        {
            bombEffectPool = new ObjectPooler<AnimEffect>(bombPrefab);
            bombEffectPool.PreloadAsync(3, 3);
        }
    }
}
