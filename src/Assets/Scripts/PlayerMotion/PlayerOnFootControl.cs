/*
 * Top-down on-foot movement with a dash. Each in-level update aims the animator from the shared
 * fire axis and sets velocity from raw input. Jump with the cooldown at zero pushes the body along
 * its current velocity and starts a one-second cooldown. Input does not steer while the dash
 * lasts.
 */
using CnControls;
using UniRx;
using UnityEngine;

public class PlayerOnFootControl : PlayerMotion {
    public Animator playerAnim;
    public Rigidbody2D rb;
    public Shooter shooter;
    public Vector2Value fireAxis;
    public float dashTime = 0.2f;

    private Vector2 inputDir = Vector2.zero;
    private float dashCooldown;
    private PlayerControl player;

    public override void Init(PlayerControl aplayer)
    {
        player = aplayer;

        rb.simulated = true;
        playerAnim.Rebind();
        shooter.Init(player);

        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
    }

    public override void OnDead()
    {
        playerAnim.SetTrigger("dead");
        rb.simulated = false;
    }

    public override void InLevelUpdate() {
        Vector2 tempDir = fireAxis.prop.Value;
        playerAnim.SetFloat("x", tempDir.x);
        playerAnim.SetFloat("y",  tempDir.y);
        inputDir.x = CnInputManager.GetAxisRaw("Horizontal");
        inputDir.y = CnInputManager.GetAxisRaw("Vertical");
        // the dash keeps its speed for dashTime
        if (dashCooldown <= 1f - dashTime) {
            rb.velocity = MyNorm(inputDir) * player.m_MoveSpeed;
        }
        playerAnim.SetFloat("speed", inputDir.magnitude);

        // Counts down by frame time, reaching 0 one second after a dash.
        dashCooldown = Mathf.MoveTowards(dashCooldown, 0, Time.deltaTime);
        if (CnInputManager.GetButtonDown("Jump")  && dashCooldown <= 0) {
            // A dash needs the body already moving, since the impulse follows the current
            // velocity.
            if (rb.velocity.magnitude > 0) {

                playerAnim.SetFloat("vx", rb.velocity.x);
                playerAnim.SetFloat("vy",  rb.velocity.y);
                playerAnim.SetTrigger("jump");
                rb.AddForce(rb.velocity * 2, ForceMode2D.Impulse);

                dashCooldown = 1f;
            }
        }
    }


    /// <summary>
    /// Scales so the larger axis becomes 1, keeping diagonals at full speed on each axis:
    /// (0.5,0.25) becomes (1,0.5), and near-zero input gives zero.
    /// </summary>
    private Vector2 MyNorm(Vector2 v)
    {
        float a = Mathf.Max(Mathf.Abs(v.x), Mathf.Abs(v.y));
        return a > 0.001f ? v / a : Vector2.zero;
    }
}
