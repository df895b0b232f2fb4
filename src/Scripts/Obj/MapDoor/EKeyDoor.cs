/*
 * A door that calls EnterMap when the player uses it. With pressEKey set, it fires while the
 * player is inside the trigger, presses E and HasKeys holds; otherwise simply entering with
 * HasKeys holding fires it. Both paths allow at most one call per 0.1 s. Subclasses override
 * EnterMap and HasKeys, and the base HasKeys always returns true.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;

public class EKeyDoor : MonoBehaviour
{
    public AudioClip audioClip;
    public bool pressEKey = false;
    /// <summary>
    /// Set by the trigger enter and exit events below and read by the E-button poll.
    /// </summary>
    private ReactiveProperty<bool> playerInTrigger = new ReactiveProperty<bool>();
    private BoolValue ebuttonNote = null;
    protected virtual void Start()
    {
        this.gameObject.OnTriggerEnter2DAsObservable()
           .Where(other => other.gameObject.tag.Equals("Player"))
           .Subscribe(_ => playerInTrigger.Value = true)
           .AddTo(this);

        this.gameObject.OnTriggerExit2DAsObservable()
               .Where(other => other.gameObject.tag.Equals("Player"))
               .Subscribe(_ => playerInTrigger.Value = false)
               .AddTo(this);

        if (pressEKey)
        {
            Observable.EveryUpdate()
                 .Where(_ => playerInTrigger.Value && CnControls.CnInputManager.GetButtonDown("EButton") && HasKeys())
                 .ThrottleFirst(TimeSpan.FromSeconds(0.1f))
                 .Subscribe(_ => EnterMap())
                 .AddTo(this);
        }
        else
        {
            // This is a second subscription to trigger enter, so entering also sets
            // playerInTrigger.
            this.gameObject.OnTriggerEnter2DAsObservable()
                 .Where(other => other.gameObject.tag.Equals("Player") && HasKeys())
                 .ThrottleFirst(TimeSpan.FromSeconds(0.1f))
                 .Subscribe(_ => EnterMap())
                 .AddTo(this);
        }
        // The note flag is optional and is taken from an EButtonNote on the same object.
        EButtonNote eButtonNote = this.GetComponent<EButtonNote>();
        if(eButtonNote != null)
        {
            ebuttonNote = eButtonNote.showNoteStream;
        }
    }

    protected virtual void EnterMap()
    {
        // The clip plays only in E mode.
        if (pressEKey)
        {
            PlayAudioClip();
        }
        if (ebuttonNote != null)
        {
            Debug.Log("entermap");
            // Clears the shared prompt flag, which would otherwise stay true after entering.
            ebuttonNote.prop.Value = false;
        }
    }

    private void PlayAudioClip()
    {
        if (audioClip != null)
        {
            GameManager.Instance.PlayAudioClip(audioClip);
        }
    }

    protected virtual bool HasKeys()
    {
        return true;
    }
}
