/*
 * Table of player configs indexed by level. Any index outside the array, such as -1 or
 * cfgs.Length, gets a fresh default config.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerConfigLevelList", menuName = "Player/PlayerConfigLevelList")]
public class PlayerConfigLevelList : ScriptableObject {
    public PlayerConfig[] cfgs;

    public PlayerConfig GetLevel(int l)
    {
        if (l >= 0 && l < cfgs.Length)
        {
            return cfgs[l];
        }

        return new PlayerConfig();
    }
}
