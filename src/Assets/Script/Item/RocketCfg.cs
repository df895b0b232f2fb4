/*
 * Item config that launches pooled rockets. RocketEffect rents a rocket, flies it from firePt
 * after delayToFly seconds and returns it to the pool after 3 seconds. Both timers are dropped if
 * the rocket is disabled first. HasEffect rolls the chance to fire. Init registers the config and
 * builds the rocket and blast pools on first use; the blast pool is handed to every rocket.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenuAttribute(fileName = "RocketCfg", menuName = "Item/RocketCfg", order = 0)]
public class RocketCfg : ItemCfg
{
    public float possibility = 0.5f;
    private ObjectPooler<RocketEffect> RocketEffectPool;
    public RocketEffect rocketPrefab;
    private ObjectPooler<AnimEffect> bombEffectPool;
    public AnimEffect bombPrefab;
    public float effectRatio = 0.2f;
    public float nextRatio = 0.1f;
    public float delayToFly = 0.2f;

    public override float EffectRatio(int itemCount)
    {
        return effectRatio + nextRatio * (itemCount - 1);
    }

    public bool HasEffect()
    {
        // Example: with possibility 0.5 the roll succeeds when the random value is below 0.5,
        // which is about half the calls.
        return (Random.Range(0f, 1f) < possibility);
    }

    public void RocketEffect(Transform firePt)
    {
        var rocket = RocketEffectPool.Rent();
        rocket.Init(RocketEffectPool, bombEffectPool);


        // TakeUntilDisable cancels the pending flight or return if the rocket is disabled earlier.
        Observable.Timer(System.TimeSpan.FromSeconds(delayToFly))
                  .TakeUntilDisable(rocket)
                  .Subscribe(_ =>
        {
            rocket.Fly(firePt);
        });

        Observable.Timer(System.TimeSpan.FromSeconds(3f))
                  .TakeUntilDisable(rocket)
                  .Subscribe(_ =>
        {
            RocketEffectPool.Return(rocket);
        });
    }

    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(RocketCfg)] = this;
        if (RocketEffectPool == null)
        {
            RocketEffectPool = new ObjectPooler<RocketEffect>(rocketPrefab);
            RocketEffectPool.PreloadAsync(3, 3);
        }

        if (bombEffectPool == null)
        {
            bombEffectPool = new ObjectPooler<AnimEffect>(bombPrefab);
            bombEffectPool.PreloadAsync(3, 3);
        }
    }
}
