/*
 * A door that leaves the current map through the map dispatcher when entered.
 */
using UnityEngine;

public class PreDoor : EKeyDoor
{
    protected override void EnterMap()
    {
        base.EnterMap();
        GameManager.Instance.mapDispatch.ExitMap();
    }
}
