/*
 * An empty asset type: its instances carry no data, only their identity.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StartShowCfg", menuName = "Data/StartShowCfg")]
public class StartShowCfg : ScriptableObject {
}
