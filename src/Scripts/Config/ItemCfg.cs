/*
 * Abstract base for item configs, holding display keys, icon, world prefab and type. InitPool
 * builds a pickup pool once, and PutItem rents from it. The item goes back to the pool on player
 * contact, or when a Restart or PreLoading message arrives while the item is still active.
 * Subclasses override the hooks to register themselves, apply effects on add, or reset.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;

public abstract class ItemCfg : ScriptableObject
{
    public string nameKey;
    public Sprite icon;
    public string descKey;
    public ItemOnMap itemOnMapPrefab;
    public ItemType type;

    /// <summary>
    /// Static on the abstract class, so every subclass using base InitPool shares one pool, built
    /// from whichever asset's prefab calls first.
    /// </summary>
    protected static ActorPooler<ItemOnMap> itemPool;
    public abstract float EffectRatio(int itemCount);
    public virtual void Init(PlayerItem player)
    {

    }
    public virtual void InitPool()
    {
        if (itemPool == null)
        {
            itemPool = new ActorPooler<ItemOnMap>(itemOnMapPrefab);
            itemPool.PreloadAsync(3, 1).Subscribe();
        }
    }

    public virtual void PutItem(Vector3 position)
    {
        var item = itemPool.Rent();
        item.Init(this,position)
            .TakeUntil(item.OnEnableAsObservable())
            .Subscribe(_ =>{
                itemPool.Return(item);
            });
        MessageBroker.Default.Receive<GameState>()
          .Where(s => s == GameState.Restart  || s == GameState.PreLoading)
          .TakeUntilDisable(item)
          .Subscribe( _ => {
             itemPool.Return(item);
           });
    }
    public virtual void OnAdd(PlayerItem player,int count)
    {

    }
    public virtual void OnReset()
    {

    }
}
