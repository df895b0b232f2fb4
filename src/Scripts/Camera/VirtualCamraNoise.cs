/*
 * SetNoise swaps the vcam's Perlin noise profile for the fire settings. The vcam must have that
 * component for the call to work.
 */
using Cinemachine;
using UnityEngine;

public class VirtualCamraNoise : MonoBehaviour
{
    public CinemachineVirtualCamera vcam;
    public NoiseSettings fire;

    public void SetNoise()
    {
        CinemachineBasicMultiChannelPerlin Perlin = vcam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        Perlin.m_NoiseProfile = fire;
    }

}
