/*
 * An asset holding a linear price rule: initPrice plus addPrice for each earlier sale.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ConsoleBoxPriceCfg", menuName = "Data/ConsoleBoxPriceCfg", order = 0)]
public class ConsoleBoxPriceCfg : ScriptableObject
{
    public int initPrice;
    public int addPrice;

    public int ComputePrice(int sellTime)
    {
        // For example, init 10, add 5 and sellTime 2 give 20.
        return initPrice + sellTime * addPrice;
    }
}
