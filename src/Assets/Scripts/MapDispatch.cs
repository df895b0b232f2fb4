/*
 * Keeps a stack of nested maps the player has entered. Entering hides the current top map, shows
 * and populates the next one, and records where the player came in. It then moves the player to
 * the new map's birth point. Exiting pops the top map, returns the player to its recorded entry
 * point and shows the map beneath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapDispatch : MonoBehaviour {

    public Stack<MapManager> mapStack = new Stack<MapManager>();

    public void EnterMap(MapManager next, Vector3 pos)
    {
        if (mapStack.Count > 0)
        {
            MapManager cur = mapStack.Peek();
            cur.gameObject.SetActive(false);
        }
        
        next.gameObject.SetActive(true);
        next.PutBoxs();
        next.PutEnemys();
        next.enterPos = pos;
        // z is zeroed so the player returns onto the 2D plane on exit.
        next.enterPos.z = 0;
        Debug.Log("enter " + next.name+" "+ next.enterPos);

        mapStack.Push(next);

        GameManager.Instance.player.transform.position = next.bornPt.position;
    }

    public void ExitMap()
    {
        // Pop throws on an empty stack, so each ExitMap needs an earlier EnterMap.
        MapManager cur = mapStack.Pop();
        Debug.Log("exit " + cur.name+" "+ cur.enterPos);
        cur.gameObject.SetActive(false);
        GameManager.Instance.player.transform.position = cur.enterPos;
        if (mapStack != null && mapStack.Count > 0)
        {
            MapManager next = mapStack.Peek();

            if (next != null)
            {
                next.gameObject.SetActive(true);
            }
        }
        else
        {
            Debug.LogError("MapDispatch peek null on ExitMap");
        }
    }

    /// <summary>
    /// Hides and drops every map without moving the player.
    /// </summary>
    public void Reset()
    {
        while(mapStack.Count > 0)
        {
            MapManager cur = mapStack.Pop();
            cur.gameObject.SetActive(false);
        }
    }
}
