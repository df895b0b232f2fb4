/*
 * Per-enemy-type settings asset that also owns pooling for that type. Init builds this type's
 * enemy pool and, once across all types, the static hurt-text pool; it must run before PutEnemy or
 * ShowHurtText. PutEnemy rents and initialises an enemy at a position, and ShowHurtText rents a
 * coloured floating number and returns it when its FlowText sequence emits.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
[CreateAssetMenu(fileName = "EnemyCfg", menuName = "Data/EnemyCfg", order = 0)]
public class EnemyCfg : ScriptableObject
{
    public EnemyController prefab;
    public int hp;
    public float hideRatio;
    public int exp;
    public float deadDelayTime=1;
    public ItemCfg item;
    public float mass;
    public EnemyWeaponCfg weaponCfg;
    public EnemyMoveCfg moveCfg;
    public HurtText hurtTextPrefab;
    public IntValue playerExp;
    public AudioClip behitSound;
    public AudioClip deadSound;

    ActorPooler<EnemyController> enemyPool;
    static ActorPooler<HurtText> hurtTextPooler;

    public void Init()
    {
        // Each call replaces the enemy pool, while the hurt-text pool is shared by every EnemyCfg
        // and built only once.
        enemyPool = new ActorPooler<EnemyController>(prefab);
        enemyPool.PreloadAsync(2, 1).Subscribe();
        if (hurtTextPooler == null)
        {
            hurtTextPooler = new ActorPooler<HurtText>(hurtTextPrefab);
            hurtTextPooler.PreloadAsync(5, 1).Subscribe();
        }
    }

    public void PutEnemy(Vector3 position,MapManager map)
    {
        var enemy=enemyPool.Rent();
        enemy.Init(position, map);
    }

    public void Return(EnemyController enemy)
    {
        if (enemy != null)
        {
            enemyPool.Return(enemy);
        }
    }

    public void ShowHurtText(int num, Vector3 position,Color color)
    {
        HurtText hurtText = hurtTextPooler.Rent();
        hurtText.text.color=color;
        hurtText.FlowText(num, position)
            .Subscribe(_ => {
                hurtTextPooler.Return(hurtText);
            });
    }
}
