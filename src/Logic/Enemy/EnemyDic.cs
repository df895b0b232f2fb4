/*
 * Collection of enemy configs; Init initialises each one in array order, preparing every type's
 * pools.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyDic", menuName = "Data/EnemyDic", order = 0)]
public class EnemyDic : ScriptableObject
{
    public EnemyCfg[] cfgs;

    public void Init()
    {
        for (int i = 0; i < cfgs.Length; i++)
        {
            cfgs[i].Init();
        }
    }

   
}
