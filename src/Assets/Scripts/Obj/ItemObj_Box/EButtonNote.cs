/*
 * Sets the shared showNoteStream flag to true when a Player-tagged object enters this trigger and
 * false when it leaves. The flag is shared, so leaving any such trigger clears it.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class EButtonNote : MonoBehaviour
{
    public BoolValue showNoteStream;
    // Start is called before the first frame update
    void Start()
    {
        this.gameObject.OnTriggerEnter2DAsObservable()
               .Where(other => other.gameObject.tag.Equals("Player"))
               .Subscribe(_ => showNoteStream.prop.Value = true)
               .AddTo(this);

        this.gameObject.OnTriggerExit2DAsObservable()
               .Where(other => other.gameObject.tag.Equals("Player"))
               .Subscribe(_ => showNoteStream.prop.Value = false)
               .AddTo(this);
    }
}
