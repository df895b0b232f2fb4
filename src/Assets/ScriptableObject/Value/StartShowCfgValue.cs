/*
 * An asset holding two reactive values, a show flag and a current StartShowCfg, shared wherever it
 * is assigned.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "StartShowCfgValue", menuName = "Data/StartShowCfgValue")]
public class StartShowCfgValue : ScriptableObject {
    public BoolReactiveProperty isShow = new BoolReactiveProperty();
    public ReactiveProperty<StartShowCfg> prop = new ReactiveProperty<StartShowCfg>();
}
