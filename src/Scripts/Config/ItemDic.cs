/*
 * Asset listing item configs; Init calls InitPool on each in order, and a config sharing an
 * existing static pool adds nothing new.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemDic", menuName = "Item/ItemDic", order = 0)]
public class ItemDic : ScriptableObject
{
   public ItemCfg[] cfgs;
   public void Init()
   {
        for (int i = 0 ; i < cfgs.Length; ++i)
        {
            cfgs[i].InitPool();
        }
   }
}
