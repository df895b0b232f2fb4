/*
 * An animator state behaviour that hides the "Gun" child and disables every 2D collider under the
 * parent Rigidbody2D while the state is active, then restores them on exit. The references are
 * captured on enter and reused on exit.
 */
using UnityEngine;

public class OnCharacterJump : StateMachineBehaviour
{
    Rigidbody2D rb;
    Transform gun;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        rb = animator.GetComponentInParent<Rigidbody2D>();
        // Find looks only under the animator's own transform.
        gun = animator.transform.Find("Gun");
        if (gun != null)
        {
            gun.gameObject.SetActive(false);
        }
        if (rb != null)
        {
            Collider2D[] colliders2Ds = rb.GetComponentsInChildren<Collider2D>();
            for (int i = 0; i < colliders2Ds.Length; i++)
            {
                colliders2Ds[i].enabled = false;
            }
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(gun != null)
        {
            gun.gameObject.SetActive(true);
        }
        if (rb != null)
        {
            // Colliders are fetched again, so exit enables every current collider, including any
            // that were disabled before the state was entered.
            Collider2D[] colliders2Ds = rb.GetComponentsInChildren<Collider2D>();
            for (int i = 0; i < colliders2Ds.Length; i++)
            {
                colliders2Ds[i].enabled = true;
            }
        }
    }
}
