/*
 * Shakes the camera by briefly raising a shared counter and scaling a runtime noise profile from a
 * base profile. Each Shake call adds one to shakeSignal, and a timer takes it away after shakeTime
 * seconds, so overlapping shakes keep the counter above zero until the last one expires.
 */
using UniRx;
using Cinemachine;
using UnityEngine;

[CreateAssetMenu(fileName = "CameraShakeValue", menuName = "Data/CameraShakeValue", order = 0)]
public class CameraShakeValue : ScriptableObject
{
    public NoiseSettings RunTimeNoise;
    public NoiseSettings noiseSettings;
    public IntValue shakeSignal;
    public float shakeTime = 0.2f;

    public void Shake(Vector3 dir)
    {
        shakeSignal.prop.Value += 1;
        Observable.Timer(System.TimeSpan.FromSeconds(shakeTime))
                  .Subscribe(_ => shakeSignal.prop.Value -= 1);

        // Each axis amplitude is scaled by the absolute direction component, while frequency is
        // copied unchanged. For example, dir (0.5, -1, 0) gives X half the base amplitude and Y
        // the full amplitude.
        RunTimeNoise.PositionNoise[0].X.Amplitude = noiseSettings.PositionNoise[0].X.Amplitude * Mathf.Abs(dir.x);
        RunTimeNoise.PositionNoise[0].X.Frequency = noiseSettings.PositionNoise[0].X.Frequency;
        RunTimeNoise.PositionNoise[0].Y.Amplitude = noiseSettings.PositionNoise[0].Y.Amplitude * Mathf.Abs(dir.y);
        RunTimeNoise.PositionNoise[0].Y.Frequency = noiseSettings.PositionNoise[0].Y.Frequency;
    }

}
