/*
 * Aims the player's hands and current weapon each frame of a level. Init stores the main camera
 * and subscribes to the per-frame stream and the current weapon, registering both with the
 * player's disposables so they stop when the player dies. Aim comes from the shared fireAxis
 * value, or from the mouse when enableJoystick is off. Hands are shown and layered based on aim.
 */
using UniRx;
using UnityEngine;

public class Shooter : MonoBehaviour
{
    public SpriteRenderer leftHand;
    public SpriteRenderer rightHand;

    public Transform leftHandPt;
    public Transform rightHandPt;


    [HideInInspector]
    public IWeponTransformUpdate weapon;
    [HideInInspector]
    Camera cameraMain;
    [HideInInspector]
    public Vector3 dir = Vector3.zero;
    public Vector2Value fireAxis;
    public BoolValue firePress;

    public bool enableJoystick = true;//手机不需要，留着测试用
    /*********************
    方法区
    *********************/
    public void Init(PlayerControl player)
    {
        cameraMain = Camera.main;
        player.gameStatus.stayStream.Subscribe(_ =>
                                       {
                                           InLevelUpdate();
                                       })
                                       .AddTo(player.disposables);

        WeaponManager.Instance.weapon.Subscribe((Weapon w) =>
                                 {
                                     weapon = w;
                                 })
                                 .AddTo(player.disposables);
    }

    void InLevelUpdate()
    {
        if (cameraMain != null)
        {
            if (!enableJoystick)
            {
                // Mouse mode writes into the same fireAxis and firePress values the joystick
                // fills, so the rest of this method works either way.
                var mouseRay = cameraMain.ScreenToWorldPoint(Input.mousePosition);
                fireAxis.prop.Value = (mouseRay - transform.position).normalized;
                firePress.prop.Value = Input.GetButton("Fire1");
            }

            dir = fireAxis.prop.Value;


            // With no weapon both hands show; with one, only the hand on the aimed side shows, and
            // an aim with x exactly 0 hides both.
            leftHand.enabled = weapon == null || dir.x < 0f;
            rightHand.enabled = weapon == null || dir.x > 0f;
            // Aiming upward puts the hands behind the body (order -1); otherwise they are in front
            // (order 1).
            leftHand.sortingOrder = dir.y > 0f ? -1 : 1;
            rightHand.sortingOrder = dir.y > 0f ? -1 : 1;

            if (weapon != null)
            {
                weapon.InLevelUpdateTransform(this);
            }
        }
    }
}
