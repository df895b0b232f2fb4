/*
 * Holds the shared game state and derives two streams from it: a per-frame stream that passes only
 * while the state is InLevel, and a stream of Restart states. Every state change is also published
 * on the global message broker. Init must run before the derived streams are read.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

[CreateAssetMenu(fileName = "GameStatus", menuName = "Data/GameStatus")]
public class GameStatus : ScriptableObject {
    public IObservable<long> stayStream; 
    public IObservable<GameState> restartState;

    public ReactiveProperty<GameState> gameState = new ReactiveProperty<GameState>(GameState.BeforeGame);

    public void Init()
    {
        stayStream = Observable.EveryUpdate()
            .Where(_ => gameState.Value == GameState.InLevel);

        restartState = gameState.Where(s => s == GameState.Restart);

        // Subscribing replays the current state, so Init publishes it once right away.
        gameState.Subscribe(s=>OnStateChange(s));
    }

    private void OnStateChange(GameState s)
    {
        MessageBroker.Default.Publish(s);
    }
}
