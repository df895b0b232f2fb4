/*
 * Tracks the last clicked item config and how many clicks are still recent.
 */
using System;
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "ItemCfgValue", menuName = "Data/ItemCfgValue")]
public class ItemCfgValue : ScriptableObject {

    public ReactiveProperty<ItemCfg> prop = new ReactiveProperty<ItemCfg>();
    public IntReactiveProperty count = new IntReactiveProperty();
    public void OnClick(ItemCfg cfg) {
        prop.Value = cfg;
        // Each click adds one and a timer takes it back after two seconds; three quick clicks give
        // 3, falling back to 0.
        count.Value++;
        Observable.Timer(TimeSpan.FromSeconds(2))
            .Subscribe(_ => count.Value--);
    }
}
