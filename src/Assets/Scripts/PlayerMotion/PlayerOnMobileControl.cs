/*
 * Side-view movement mode. Horizontal input sets velocity to full speed or zero, and Jump adds an
 * upward force only while the ground check passes. Gravity is raised while falling, so descents
 * are faster than rises.
 */
using UnityEngine;
using UniRx;

public class PlayerOnMobileControl : PlayerMotion {
    public LayerMask whatIsGround;
    public Animator playerAnim;
    public Rigidbody2D rb;
    public BoxCollider2D boxCollider2D;
    private PlayerControl player;
    public Shooter shooter;

    public float maxSpeed = 10;
    public float jumpPower = 1000;

    private Vector2 temp = Vector2.zero;
    private bool _isGround = true;
    

    public override void Init(PlayerControl aplayer)
    {
        player = aplayer;

        rb.simulated = true;
        playerAnim.Rebind();
        shooter.Init(player);
    }

    public override void OnDead()
    {
        playerAnim.SetTrigger("dead");
        rb.simulated = false;
    }

    public override void InLevelUpdate() {
        float move = Input.GetAxis("Horizontal");
        bool jump = Input.GetButtonDown("Jump");
        Move(move, jump);
    }

    private void Move(float move, bool jump)
    {
        // Does nothing until Init has supplied the player.
        if (player != null)
        {
            temp = rb.velocity;
            // Any nonzero input, even 0.01, gives full maxSpeed in its direction, only exactly 0
            // stops, and vertical velocity is kept.
            temp.x = move > 0 ? maxSpeed : -maxSpeed;

            if (move == 0)
            {
                temp.x = 0;
            }      

            rb.velocity = temp;

            if (jump && _isGround)
            {
                rb.AddForce(Vector2.up * jumpPower);
            }
        }
    }

    void FixedUpdate() {
        // Ground is any overlap of the collider's own bounds with the ground layers, refreshed
        // each physics step.
        _isGround = Physics2D.OverlapBox(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0f, whatIsGround);

        if (rb.velocity.y < 0) {
            rb.gravityScale = 1.2f;
        } else {
            rb.gravityScale = 1f;
        }
    }
}
