/*
 * Spawns one scrolling cover object at each initial pose and moves each one back to this spawn
 * point once it passes left of recyclePos.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;

public class CoverSpawnPt : MonoBehaviour
{
    public Transform recyclePos;
    public CoverScrollObj prefab;
    public Transform[] initPoses;
    public float speedRatio = 1f;

    private void Start()
    {
        // Matching the prefab's local height makes recycled objects reappear at the same height
        // they started at.
        Vector3 pos = this.transform.localPosition;
        pos.y = prefab.transform.localPosition.y;
        this.transform.localPosition = pos;
        for (int i = 0; i < initPoses.Length; i++)
        {
            CoverScrollObj newObj = Instantiate(prefab, initPoses[i]);
            // The clone is parented to the pose, so zeroing its local position puts it exactly on
            // that pose.
            newObj.transform.localPosition = Vector3.zero;
            PutOnMap(newObj);
        }
    }

    public void PutOnMap(CoverScrollObj obj)
    {
        obj.Init(speedRatio);

        // The position is checked only every 30 frames, so an object can travel past recyclePos
        // for up to that long before it jumps back.
        Observable.IntervalFrame(30)
            .Select(t => obj.transform.position.x < recyclePos.position.x)
            .Where(t => t == true)
            .Subscribe(
                x => OnHitRecycle(obj),
                ex => { }
            );
    }

    private void OnHitRecycle(CoverScrollObj obj)
    {
        obj.transform.position = this.transform.position;
    }
}
