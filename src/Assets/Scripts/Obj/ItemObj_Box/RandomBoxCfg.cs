/*
 * Places pooled boxes configured with boxCfg. PutOnMap rents a box, parents it to the given
 * transform, runs Init, and gives it back to the pool on the next Restart or PreLoading message.
 */
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "RandomBoxCfg", menuName = "Data/RandomBoxCfg", order = 0)]
public class RandomBoxCfg : ScriptableObject
{
    public BoxCfg boxCfg;
    public Box boxPrefab;
    /// <summary>
    /// The pool is static, so all RandomBoxCfg assets share it, and it is built once from the first
    /// caller's prefab.
    /// </summary>
    private static ObjectPooler<Box> boxPool;

    public void Init()
    {
        if (boxPool == null)
        {
            boxPool = new ObjectPooler<Box>(boxPrefab, null);
            boxPool.PreloadAsync(4, 1)
                .Subscribe();
        }
    }

    public void PutOnMap(Transform box)
    {
        Box boxItem = boxPool.Rent();
        boxItem.boxCfg = boxCfg;
        boxItem.transform.SetParent(box);
        boxItem.transform.position = box.position;
        boxItem.Init();
        // First ends the subscription after one matching message, so each rented box is returned
        // once.
        MessageBroker.Default.Receive<GameState>()
            .Where(s => s == GameState.Restart || s == GameState.PreLoading)
            .First()
            .Subscribe(_ => boxPool.Return(boxItem));
    }
}
