/*
 * Common contract for player movement modes, plus a gun transform field.
 */
using UnityEngine;

public abstract class PlayerMotion : MonoBehaviour {

    public Transform guntrans;

    public abstract void Init(PlayerControl player);
    public abstract void InLevelUpdate();
    public abstract void OnDead();
}
