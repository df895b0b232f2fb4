/*
 * Activates the shake virtual camera while the shared shake counter is above zero, and the main
 * one otherwise. DistinctUntilChanged switches cameras only when the counter crosses zero.
 */
using UniRx;
using Cinemachine;
using UnityEngine;

public class VCamSwitch : MonoBehaviour
{
    public CinemachineVirtualCamera mainVcam;
    public CinemachineVirtualCamera ShakeVcam;
    public IntValue shakeSignal;

    private void Awake()
    {
        shakeSignal.prop.Value = 0;
        shakeSignal.prop
            .Select(j => j > 0)
            .DistinctUntilChanged()
            .Subscribe(t => SwitchShakeCam(t))
            .AddTo(this);
    }

    public void SwitchShakeCam(bool t)
    {
        mainVcam.gameObject.SetActive(!t);
        ShakeVcam.gameObject.SetActive(t);
    }
}
