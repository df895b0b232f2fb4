/*
 * Item config that attaches one net effect to the player on the first Init and then calls Hit on
 * it every periodTime seconds while the game state is InLevel. On the first restart signal the net
 * is destroyed and the reference cleared, so the next Init creates a new one. Each Init adds its
 * own interval, which lasts until player.disposables is disposed.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;


[CreateAssetMenuAttribute(fileName = "NetCfg", menuName = "Item/NetCfg", order = 0)]
public class NetCfg : ItemCfg
{
    public GameStatus gameStatus;
    public NetEffect netPrefab;
    public float effectRatio = 0.2f;
    public float nextRatio = 0.1f;
    public float radius = 2f;
    public float periodTime = 2f;
    private NetEffect netInstance;

    public override float EffectRatio(int itemCount)
    {
        return effectRatio + nextRatio * (itemCount - 1);
    }

    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(NetCfg)] = this;

        if (netInstance == null)
        {
            netInstance = Instantiate(netPrefab, player.transform);
            // 退出场景 摧毁 游戏管理器是常驻的
            gameStatus.restartState.First().Subscribe(_ =>
            {
                Destroy(netInstance.gameObject);
                netInstance = null;
            }, ex => { });
        }


        // 性能， 游戏结束以后仍为开启
        Observable.Interval(System.TimeSpan.FromSeconds(periodTime))
                  .Where(_ => gameStatus.gameState.Value == GameState.InLevel)
                  .Subscribe(_ =>
        {

            netInstance.Hit();
        })
        .AddTo(player.disposables);
    }
}
