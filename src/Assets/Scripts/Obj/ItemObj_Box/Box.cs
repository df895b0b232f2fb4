/*
 * A box the player buys from by pressing E while standing inside its trigger. The price comes from
 * BoxCfg based on how many times the box has been sold and is shown on priceText. Opening the box
 * takes that price from the player's money, drops a random item at ItemPlacePt and raises the sale
 * count. Start wires the trigger enter and exit events, polls input on gameStatus.stayStream, and
 * resets the box on Restart messages. Init fetches anim itself, so it works even when called
 * before Start, as RandomBoxCfg does after Rent.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

[RequireComponent(typeof(SpriteOutline))]
[RequireComponent(typeof(EButtonNote))]
public class Box : MonoBehaviour
{
    public Transform ItemPlacePt;
    public BoxCfg boxCfg;
    public BoxAudioCfg boxAudioCfg;
    public TMPro.TextMeshPro priceText;
    private IBoxAnim anim;
    private AudioSource audioSource;
    private IntValue playerMoney;
    public GameStatus gameStatus;
    /// <summary>
    /// Counts successful opens since the last Init; the price is derived from it.
    /// </summary>
    IntReactiveProperty sellTime = new IntReactiveProperty(0);
    ReactiveProperty<int> price = new ReactiveProperty<int>();
    private ReactiveProperty<bool> playerInTrigger = new ReactiveProperty<bool>();
    private void Start()
    {
        if (anim == null)
        {
            anim = GetComponent<IBoxAnim>();
        }
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
        playerMoney = PlayerControl.Instance.playerMoney;
        // Replaces the initial property with one derived from sellTime. With initPrice 10 and
        // addPrice 5, the price goes 10, 15, 20 after successive opens.
        price = sellTime.Select(s => boxCfg.ComputePrice(s)).ToReactiveProperty();
        price.Subscribe(p => SetPriceText(p));
        this.gameObject.OnTriggerEnter2DAsObservable()
               .Where(other => other.gameObject.tag.Equals("Player"))
               .Subscribe(_ => playerInTrigger.Value = true)
               .AddTo(this);

        this.gameObject.OnTriggerExit2DAsObservable()
               .Where(other => other.gameObject.tag.Equals("Player"))
               .Subscribe(_ => playerInTrigger.Value = false)
               .AddTo(this);

        // ThrottleFirst drops any press within 0.1 s of an accepted one.
        gameStatus.stayStream
            .Where(_ => playerInTrigger.Value && CnControls.CnInputManager.GetButtonDown("EButton"))
            .ThrottleFirst(TimeSpan.FromSeconds(0.1f))
            .Subscribe(_ => OpenBox())
            .AddTo(this);

        MessageBroker.Default.Receive<GameState>()
            .Where(s => s == GameState.Restart)
            .Subscribe(_ => Init())
            .AddTo(this);
        // Resetting sellTime to zero pushes the starting price and its text through the chain.
        Init();
    }
    public void Init()
    {
        if (anim == null)
        {
            anim = GetComponent<IBoxAnim>();
        }
        anim.Close();
        // This puts the price back at initPrice.
        sellTime.Value = 0;
    }
    protected void OpenBox()
    {
        if (CanOpen())
        {
            if (audioSource != null)
            {
                audioSource.PlayOneShot(boxAudioCfg.openedAudioClip);
            }
            anim.Open();
            ItemCfg item = boxCfg.GetRandomItem();
            if(item != null)
            {
                item.PutItem(ItemPlacePt.position);
            }
            // Money is deducted before sellTime increases, so the charge equals the price that was
            // shown.
            playerMoney.prop.Value -= price.Value;
            sellTime.Value += 1;
        }
        else
        {
            if(audioSource != null)
            {
                audioSource.PlayOneShot(boxAudioCfg.failedAudioClip);
            }
        }
    }

    private bool CanOpen()
    {
        // A zero addPrice makes the box one-time: after one sale it refuses to open at any money
        // level.
        if(boxCfg.addPrice == 0 &&sellTime.Value > 0)
        {
            return false;
        }
        return playerMoney.prop.Value >= price.Value;
    }

    public void ResetBoxItem()
    {
        anim.Close();
        if (audioSource != null)
        {
            audioSource.PlayOneShot(boxAudioCfg.resetAudioClip);
        }
    }

    private void SetPriceText(int p)
    {
        // A price of zero or less shows no text.
        if(p <= 0)
        {
            priceText.text = string.Empty;
            return;
        }
        priceText.text = string.Format("{0}$", price.Value);
    }
}
