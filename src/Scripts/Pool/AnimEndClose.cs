/*
 * Deactivates its GameObject when the OnEnd animation event calls it.
 */
using UnityEngine;

public class AnimEndClose : MonoBehaviour
{
    public void OnEnd()
    {
        this.gameObject.SetActive(false);
    }
}
