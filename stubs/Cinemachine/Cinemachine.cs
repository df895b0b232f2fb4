// Stand-in for Cinemachine: the camera rig's plain holders.
using System;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens;
        /// <summary>
        /// This looks on the camera's own object, whereas Cinemachine looks in its hidden child
        /// pipeline.
        /// </summary>
        public T GetCinemachineComponent<T>() where T : Component => GetComponent<T>();
    }

    public class CinemachineBasicMultiChannelPerlin : MonoBehaviour
    {
        public NoiseSettings m_NoiseProfile;
    }

    public class NoiseSettings : ScriptableObject
    {
        [Serializable]
        public struct NoiseParams
        {
            public float Frequency;
            public float Amplitude;
        }

        [Serializable]
        public struct TransformNoiseParams
        {
            public NoiseParams X, Y;
        }

        public TransformNoiseParams[] PositionNoise = new TransformNoiseParams[1];
    }
}
