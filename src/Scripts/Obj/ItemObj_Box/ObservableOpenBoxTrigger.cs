/*
 * A trigger base subclass whose destroy-time completion hook does nothing.
 */
using UnityEngine;
using UniRx.Triggers;
using UniRx;

public class ObservableOpenBoxTrigger : ObservableTriggerBase
{
    protected override void RaiseOnCompletedOnDestroy()
    {
    }
}
