/*
 * An asset holding the clips a Box plays when opened, refused or reset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BoxAudioCfg", menuName = "Data/BoxAudioCfg", order = 0)]
public class BoxAudioCfg : ScriptableObject
{
    public AudioClip openedAudioClip;
    public AudioClip failedAudioClip;
    public AudioClip resetAudioClip;
}
