/*
 * Drives the player through a level: it keeps the player alive across scene loads, turns HP
 * reaching zero into a lose state and cleanup, heals the player once a second while in a level,
 * and forwards per-frame updates to whichever motion is active. Init sets HP, max HP, money and
 * speed from the config asset and arms a one-shot death handler, so it should run before play
 * begins. One of ChangeToOnFoot or ChangeToOnMobile must also be called first, because per-frame
 * updates and death cleanup go through the active motion. Hits lower HP and show a pooled floating
 * damage number.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using DG.Tweening;

public class PlayerControl : MonoBehaviour, IHitable
{
    /// <summary>
    /// Set in Awake, so other scripts can reach the player without a scene lookup.
    /// </summary>
    public static PlayerControl Instance;
    public GameStatus gameStatus;
    public PlayerConfigValue playerConfigValue;
    public FloatValue playerHP;
    public FloatValue playerMaxHP;
    public IntValue playerMoney;
    public PositionValue playerPos;

    public float m_MoveSpeed = 0f;
    public PlayerItem playerItem;
    public PlayerMotion onFootMotion;
    public PlayerMotion onMobileMotion;
    /// <summary>
    /// Null until ChangeToOnFoot or ChangeToOnMobile runs; InLevelUpdate skips it while null, but
    /// OnDead calls it directly.
    /// </summary>
    private PlayerMotion currentMotion;
    public HurtText hurtPlayerTextPrefab;
    public ActorPooler<HurtText> hurtPlayerTextPooler;
    public WeaponManager weaponManager;

    public GameObject eButton;

    public GameObject recharge;
    public CameraShakeValue beHitCameraShake;
    public Animator effectAnim;
    /// <summary>
    /// Subscriptions added here by other scripts, such as Shooter, are cleared on death, which
    /// stops their per-frame work.
    /// </summary>
    public CompositeDisposable disposables = new CompositeDisposable();

    private void Awake()
    {
        // The player object survives scene changes, so this setup runs once, not once per level.
        DontDestroyOnLoad(this.gameObject);
        PlayerControl.Instance = this;
        playerPos.Init(this.gameObject);
    }

    void Start()
    {
        // Fires on every HP value at or below zero, but only the first one moves the game to
        // EndLose, because OnPlayerDead checks for InLevel.
        playerHP.prop
            .Where(x => x <= 0)
            .Subscribe(_ =>
            {
                OnPlayerDead();
            })
            .AddTo(this);

        // Ticks every second for the object's lifetime, but heals only while the state is InLevel.
        Observable.Interval(TimeSpan.FromSeconds(1))
            .Where(_ => gameStatus.gameState.Value == GameState.InLevel)
            .Subscribe(_ =>
            {
                IncreaseHpPerSecond();
            });

        gameStatus.stayStream.Subscribe(_ =>
        {
            InLevelUpdate();
        });
        hurtPlayerTextPooler = new ActorPooler<HurtText>(hurtPlayerTextPrefab, this.transform);
        // Preloads five damage texts up front so the first hits don't have to create them.
        hurtPlayerTextPooler.PreloadAsync(5, 1).Subscribe().AddTo(this);
    }

    private void OnPlayerDead()
    {
        if (gameStatus.gameState.Value == GameState.InLevel)
        {
            gameStatus.gameState.Value = GameState.EndLose;
        }
    }

    public void Init()
    {
        playerMaxHP.prop.Value = playerConfigValue.prop.Value.hp;
        playerHP.prop.Value = playerConfigValue.prop.Value.hp;
        // First() ends this subscription after the first HP value at or below zero, so OnDead runs
        // once per Init. Calling Init again arms a new one-shot handler.
        playerHP.prop.Select(h => h <= 0f)
                 .Where(b => b)
                 .First()
                 .Subscribe(_ =>
                 {
                     OnDead();
                 }, ex =>
                 {

                 });

        playerMoney.prop.Value = playerConfigValue.prop.Value.money;
        m_MoveSpeed = playerConfigValue.prop.Value.moveSpeed;
    }
    public void ChangeToOnFoot()
    {
        onMobileMotion.gameObject.SetActive(false);
        onFootMotion.gameObject.SetActive(true);
        // Init runs on each switch so the new motion is bound to this player.
        currentMotion = onFootMotion;
        currentMotion.Init(this);
        // Reparents the gun under the active motion's gun anchor so it follows that body.
        WeaponManager.Instance.guntrans.SetParent(currentMotion.guntrans);
    }

    public void ChangeToOnMobile()
    {
        onFootMotion.gameObject.SetActive(false);
        onMobileMotion.gameObject.SetActive(true);
        currentMotion = onMobileMotion;
        currentMotion.Init(this);
        WeaponManager.Instance.guntrans.SetParent(currentMotion.guntrans);
    }

    private void OnDead()
    {
        Debug.Log("PlayerDie");
        currentMotion.OnDead();
        // Clearing this ends every subscription other scripts registered through it, such as
        // Shooter's per-frame aim updates.
        disposables.Clear();
        playerItem.Reset();
        weaponManager.Reset();
    }

    private void IncreaseHpPerSecond()
    {
        float maxHp = playerMaxHP.prop.Value;
        // Bonus healing from held IncreaseCureCfg items; zero when none are held.
        float ratio = playerItem.AddRatio(typeof(IncreaseCureCfg));
        // The heal effect is shown only when there is a bonus and the player is below max HP, so a
        // full-health player sees no effect.
        if (ratio > 0 && maxHp > playerHP.prop.Value)
        {
            PlayerItem.Instance.IncreaseCureEffect(Mathf.RoundToInt(ratio), this.transform.position);
        }

        // Adds base regen plus the bonus, capped at max HP. Example: HP 50, max 100, curePerSecond
        // 1, ratio 2 gives 53; at HP 99 it gives 100. The lower bound of -2000 keeps a dead
        // player's negative HP.
        playerHP.prop.Value = Mathf.Clamp(
            (playerHP.prop.Value + playerConfigValue.prop.Value.curePerSecond + ratio),
            -2000f,
             maxHp);
    }

    protected void InLevelUpdate()
    {
        if (currentMotion != null)
        {
            currentMotion.InLevelUpdate();
        }

    }

    public void OnHit(float attack)
    {
        // No floor here, so HP can go negative; the HP subscriptions treat any value at or below
        // zero as death.
        playerHP.prop.Value -= attack;
        ShowHurtPlayerText(Mathf.RoundToInt(attack), this.transform.position);
        effectAnim.SetTrigger("attacked");
        beHitCameraShake.Shake(Vector3.one);
    }

    void ShowHurtPlayerText(int num, Vector3 position)
    {
        // The text is returned to the pool once its FlowText sequence emits, so each hit borrows
        // exactly one instance.
        var hurtTxt = hurtPlayerTextPooler.Rent();
        hurtTxt.FlowText(num, position)
        .Subscribe(_ =>
        {
            hurtPlayerTextPooler.Return(hurtTxt);
        });
    }

    public void EnableEButton(bool enable)
    {
        eButton.SetActive(enable);
    }
}
