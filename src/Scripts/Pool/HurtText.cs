/*
 * A pooled floating number that shows the value at a world position, eases it upward by flowHeight
 * over flowTime seconds, and returns a timer of the same length.
 */
using System;
using UnityEngine;
using TMPro;
using DG.Tweening;
using UniRx;

public class HurtText : PoolableBase
{
    public TextMeshPro text;
    public float flowHeight = 1f;
    public float flowTime = 0.6f;

    // 飘字 结束时发出
    public IObservable<long> FlowText(int num, Vector3 position)
    {
        text.text = num.ToString();
        transform.position = position;
        transform.DOMove(position + Vector3.up * flowHeight, flowTime).SetEase(Ease.OutQuad);
        return Observable.Timer(TimeSpan.FromSeconds(flowTime));
    }
}
