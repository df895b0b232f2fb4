/*
 * Binds shared value assets to on-screen text and the lose panel. Awake subscribes once. HP shows
 * as rounded hp/max and money with a dollar sign. The last picked item's localized name and
 * description show while descItem's count is above zero. The lose panel opens when the state
 * becomes EndLose. Init hides the panel again, and Restart sets the state to Restart.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class GameUI : MonoBehaviour
{
    public GameStatus gameStatus;
    public FloatValue playerHP;
    public FloatValue playerMaxHP;
    public IntValue playerMoney;
    public ItemCfgValue descItem;
    public I18n i18nDic;
    public GameObject losePanel;
    public Text hpText;
    public Text moneyText;
    public Text itemNameText;
    public Text itemDescText;

    private void Awake()
    {
        // 99.6 and 120 show as "100/120". CombineLatest waits until both values have emitted.
        playerHP.prop.CombineLatest(playerMaxHP.prop, (hp, max) => string.Format("{0}/{1}", Mathf.RoundToInt(hp), Mathf.RoundToInt(max)))
            .Subscribe(s => hpText.text = s)
            .AddTo(this);

        playerMoney.prop
            .Subscribe(m => moneyText.text = string.Format("{0}$", m))
            .AddTo(this);

        // 刚拾取的道具 显示名称和描述
        descItem.count.Select(c => c > 0)
            .CombineLatest(descItem.prop, (show, cfg) => show && cfg != null ? cfg : null)
            .Subscribe(cfg =>
            {
                // A null config, or a count of zero, clears both texts.
                itemNameText.text = cfg != null ? i18nDic.Get(cfg.nameKey) : string.Empty;
                itemDescText.text = cfg != null ? i18nDic.Get(cfg.descKey) : string.Empty;
            })
            .AddTo(this);

        gameStatus.gameState
            .Where(s => s == GameState.EndLose)
            .Subscribe(_ => losePanel.SetActive(true))
            .AddTo(this);
    }

    public void Init()
    {
        losePanel.SetActive(false);
    }

    // 失败面板的按钮
    public void Restart()
    {
        gameStatus.gameState.Value = GameState.Restart;
    }
}
