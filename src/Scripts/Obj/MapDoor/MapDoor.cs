/*
 * A door that, at Start, instantiates one random map from its cfg, keeps it inactive, and places
 * it so the map's entry point sits beside this door. EnterMap then passes that map to GameManager.
 */
using UnityEngine;
using UniRx.Triggers;
using System.Linq;
using System;

public class MapDoor : EKeyDoor
{
    public MapDoorCfg cfg;
    private MapManager target;

    protected override void Start()
    {
        MapManager map = cfg.RandomMap();
        target = Instantiate(map);
        target.gameObject.SetActive(false);
        PreDoor doorpt = target.GetComponentInChildren<PreDoor>();
        if (doorpt != null)
        {
            // For example, a door at (0,0), direction up and PreDoor local position (1,2) put the
            // map at (-1,-1), which puts the PreDoor at (0,1).
            target.transform.position = this.transform.position + cfg.direction - doorpt.transform.localPosition;
        }
        else
        {
            target.transform.position = this.transform.position + 2.5f * cfg.direction - target.bornPt.transform.localPosition;
        }
        // Runs after target is ready, since the base wiring can call EnterMap.
        base.Start();
    }

    protected override void EnterMap()
    {
        base.EnterMap();
        GameManager.Instance.EnterDoor(target, this.transform.position, cfg);
    }

    protected override bool HasKeys()
    {
        bool re = true;
        // Every key needs a count above zero, and an empty keys array yields true.
        for (int i = 0; i < cfg.keys.Length; i++)
        {
            re &= (PlayerItem.Instance.Count(cfg.keys[i]) > 0);
        }
        return re;
    }
}
