/*
 * Defines box pricing and weighted random item choice. On the first draw, the weights are expanded
 * into a list with each item repeated weight times, and draws then pick uniformly from that list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemCfgWeight
{
    public ItemCfg cfg;
    public int weight;
}

[CreateAssetMenu(fileName = "BoxCfg", menuName = "Data/BoxCfg", order = 0)]
public class BoxCfg : ScriptableObject
{
    public int initPrice;
    public int addPrice;
    public ItemCfgWeight[] boxItemList;

    /// <summary>
    /// Built only while empty and then kept, so later edits to boxItemList are not seen.
    /// </summary>
    private List<ItemCfg> expandList = new List<ItemCfg>();

    private void ExpandList()
    {
        foreach (var a in boxItemList)
        {
            for (int i = 0; i < a.weight; i++)
            {
                expandList.Add(a.cfg);
            }
        }
    }

    public ItemCfg GetRandomItem()
    {
        if(expandList.Count == 0)
        {
            ExpandList();
        }
        // Weights 3 and 1 give a four-entry list, so the first item is drawn 3 times in 4.
        int randomInt = Random.Range(0, expandList.Count);
        return expandList[randomInt];
    }

    public int ComputePrice(int sellTime)
    {
        // The price is linear: init 10 and add 5 at sellTime 2 gives 20.
        return initPrice + sellTime * addPrice;
    }
}
