/*
 * Gold pickup that swaps the base item's hop for FollowBehavior's drift and chase, and finishes
 * when it reaches the target rather than on player contact.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UniRx;
using UniRx.Triggers;

public class GoldOnMap : ItemOnMap
{
    public override IObservable<Unit> Init(ItemCfg acfg , Vector3 position)
    {
       // Base Init calls the virtual FlyOut, which here starts the drift, and its trigger stream
       // is discarded.
       base.Init(acfg,position);
       // The arrival stream becomes the one callers wait on.
       return GetComponent<FollowBehavior>().Init();
    }
    public override void OnBeforeRent()
    {

    }
    public override void OnBeforeReturn()
    {
       base.OnBeforeReturn();

    }
    public override void FlyOut()
    {
        GetComponent<FollowBehavior>().FlyOut();
    }
}
