/*
 * Links the player's level and exp values to a level table. The current level selects a config,
 * and reaching that config's exp threshold raises the level by one, capped at the table's last
 * index. A flag marks the top level. Init replaces prop and fullLevel with new properties, so
 * anything holding the earlier instances keeps the old, unlinked ones.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "PlayerConfigValue", menuName = "Data/PlayerConfigValue")]
public class PlayerConfigValue : ScriptableObject {

    public PlayerConfigLevelList levelList;

    public IntValue playerLevel;
    public IntValue playerExp;


    public ReactiveProperty<PlayerConfig> prop = new ReactiveProperty<PlayerConfig>();
    public ReactiveProperty<bool> fullLevel = new ReactiveProperty<bool>();

    public void Init(int initLevel = 0, int initExp = 0)
    {
        playerLevel.prop.Value = initLevel;
        playerExp.prop.Value = initExp;

        prop = playerLevel
            .prop
            .Select(l => levelList.GetLevel(l))
            .ToReactiveProperty();

        // Rises at most one level per exp change; with thresholds of 10 and 20, exp jumping from 0
        // to 25 moves level 0 to 1 only. It fires once on subscribe with the initial exp.
        playerExp.prop.Subscribe(e=> {
            if(e >= prop.Value.exp){
                playerLevel.prop.Value = Mathf.Clamp(
                        playerLevel.prop.Value + 1,
                        0,
                        levelList.cfgs.Length - 1
                    );
            }
        });

        fullLevel = playerLevel
            .prop
            .Select(l => l == levelList.cfgs.Length - 1)
            .ToReactiveProperty();
    }

    /// <summary>
    /// Returns the previous level's threshold, or 0 at level 0; at level 3 it reads cfgs[2].exp.
    /// </summary>
    public int LastLevelExp()
    {
        if (playerLevel.prop.Value <= 0) {
            return 0;
        }

        int lastLevel = Mathf.Clamp(
            playerLevel.prop.Value - 1, 
            0, 
            levelList.cfgs.Length
        );

        return levelList.cfgs[lastLevel].exp;
    }
}
