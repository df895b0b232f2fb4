/*
 * Map that spawns onto its own enemy and box spawn points. Found points are cached, so re-entering
 * the map spawns nothing new. A Restart state on the message broker clears both caches, and the
 * next PutEnemys or PutBoxs call spawns afresh.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

[ExecuteInEditMode]
public class MapManager : MonoBehaviour {
    public Transform bornPt;
    [HideInInspector] 
    public Vector3 enterPos;

    private EnemySpawnPt[] pts;
    private BoxSpawnPt[] boxPts;

    private void Start() {

       MessageBroker.Default.Receive<GameState>()
            .Where(s => s == GameState.Restart)
            .Subscribe(_=>OnRestart())
            .AddTo(this);

    }

    private void OnRestart() {
        pts = null;
        boxPts = null;
    }

    public void PutEnemys()
    {
        if (pts == null)
        {
            pts = GetComponentsInChildren<EnemySpawnPt>();
            for(int i = 0; i < pts.Length; i++)
            {
                pts[i].PutOn(this);
            }
        }
    }
    public void PutBoxs()
    {
        if (boxPts == null)
        {
            boxPts = GetComponentsInChildren<BoxSpawnPt>();
            for (int i = 0; i < boxPts.Length; i++)
            {
                boxPts[i].PutOn(this);
            }
        }
    }
}
