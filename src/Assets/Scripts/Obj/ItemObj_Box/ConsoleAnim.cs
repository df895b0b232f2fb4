/*
 * A box animation that fires the "play" animator trigger on open and does nothing on close.
 */
using UnityEngine;

public class ConsoleAnim : MonoBehaviour, IBoxAnim
{
    private Animator anim;

    private void Start()
    {
        if(anim == null)
        {
            anim = GetComponentInChildren<Animator>();
        }
    }

    public void Close()
    {
    }

    public void Open()
    {
        anim.SetTrigger("play");
    }
}
