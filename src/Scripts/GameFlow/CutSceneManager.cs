/*
 * After durationTime seconds from Start, asks MainManager to load the Game scene with a random map
 * from nextMap, with the player on foot. The timer is not tied to this object's lifetime.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class CutSceneManager : MonoBehaviour
{
    public MapDoorCfg nextMap;
    public float durationTime = 5.0f;
    // Start is called before the first frame update
    void Start()
    {
        Observable.Timer(TimeSpan.FromSeconds(durationTime))
        .Subscribe(_ => OnEnd());
    }
    void OnEnd()
    {
        MainManager.Instance.SwitchScene("Game",nextMap.RandomMap(),PlayerMoveType.onFoot);
    }
}
