/*
 * Per-scene game controller. When no MainManager exists, the scene was run on its own: Awake
 * initialises the data assets and Start brings up the player and the map in place. Otherwise
 * StartWith spawns the map the player arrives on. Init shows the UI, enters the map, and after a
 * delay sets the state to InLevel. EnterDoor uses cover doors to leave the scene, or moves between
 * maps within it. OnRestart resets in place standalone, or goes back to the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;
using System;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public MapDispatch mapDispatch;
    [HideInInspector]
    public GameUI gameUI;
    [HideInInspector]
    public PlayerControl player;
    private AudioSource audioSource;
    [HideInInspector]
    public MapManager initMap;
    [HideInInspector]
    public Camera mainCam;
    public CompositeDisposable disposables = new CompositeDisposable();
    public GameStatus  gameStatus;
    public PlayerConfigValue playerConfigValue;
    public StartShowCfgValue showStream;
    public StartShowCfg startShowCfg;
    public EnemyDic enemyDic;
    public ItemDic itemDic;
    public I18n i18nDic;
    void Awake()
    {
        Instance = this;
        // No MainManager means this scene started directly, so the shared data assets are
        // initialised here.
        if (MainManager.Instance == null)
        {
            gameStatus.Init();
            enemyDic.Init();
            itemDic.Init();
            playerConfigValue.Init();
            i18nDic.Init();
        }
       mainCam = Camera.main;
       gameUI = FindObjectOfType<GameUI>();
       player = FindObjectOfType<PlayerControl>();
       audioSource = FindObjectOfType<AudioSource>();
       // The Restart handler runs one frame after the message, not during its dispatch. AddTo
       // disposes it when this object is destroyed.
       MessageBroker.Default.Receive<GameState>()
        .Where(s => s == GameState.Restart)
        .DelayFrame(1)
        .Subscribe(s => OnRestart())
        .AddTo(this);

    }
    void Start()
    {
      // With a MainManager present, Init runs only through StartWith.
      if (MainManager.Instance == null)
      {
         player.Init();
         player.ChangeToOnFoot();
         // init with defualt
         initMap = FindObjectOfType<MapManager>();
         Init();
      }
    }
    public void EnterDoor(MapManager target,Vector3 position, MapDoorCfg cfg)
    {
        if (cfg.isCover)
        {
            // A cover door consumes every key it lists.
            foreach(var key in cfg.keys)
            {
                PlayerItem.Instance.RemoveItem(key);
            }
            if (MainManager.Instance != null)
            {
                // A boss map hands over to the boss flow; otherwise the travel count rises and a
                // random map from the door loads, the player arriving by vehicle.
                if (MainManager.Instance.IsBossMap())
                {
                    MainManager.Instance.BossMap();
                }else{
                    MainManager.Instance.travelBossCount.prop.Value++;
                    MainManager.Instance.SwitchScene("Game",cfg.RandomMap(),PlayerMoveType.onMobile);
                }
            }
        }else{
            // must offset
            mapDispatch.EnterMap(target,position - cfg.direction);
        }
    }
    public void OnRestart()
    {
        if (MainManager.Instance ==null )
        {
            // Subscriptions held here are dropped before the reset so they don't fire into the
            // rebuilt level.
            disposables.Clear();
            mapDispatch.Reset();
            player.Init();
            player.ChangeToOnFoot();
            Init();
        }else
        {
            // easy reset ,return to enter scene
            disposables.Clear();
            MainManager.Instance.SwitchScene("Menu",MainManager.Instance.mapCoverPrefab,PlayerMoveType.onMobile);

        }

    }
    public void StartWith (MapManager nextMap)
    {
        initMap = Instantiate(nextMap);
        // Places the map so its birth point lands on the player: player (10,0) and bornPt local
        // (2,1) put the map at (8,-1), assuming no rotation or scale.
        initMap.transform.position = player.transform.position - nextMap.bornPt.localPosition;
        // Waits one frame after instantiation before Init runs.
        Observable.TimerFrame(1)
        .Subscribe(_ =>
        {
            Init();
        });
    }
    void Init()
    {
        gameUI.Init();
        mapDispatch.EnterMap(initMap,Vector3.zero);
        // pass time for data generation
        float delay = 0.3f;
        if (showStream.isShow.Value)
        {
            showStream.prop.Value = startShowCfg;
            delay = 2.0f;
        }
        // Gameplay state switches to InLevel only after that delay.
        Observable.Timer(TimeSpan.FromSeconds(delay))
        .Subscribe(_ => {
            gameStatus.gameState.Value = GameState.InLevel;
        });
    }

    public void PlayAudioClip(AudioClip audioClip)
    {
        // No AudioSource was found in the scene, so nothing plays.
        if (audioSource != null)
        {
            audioSource.PlayOneShot(audioClip);
        }
    }
}
