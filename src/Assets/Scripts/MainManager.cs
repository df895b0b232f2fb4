/*
 * Persistent manager that boots the game, moves between scenes and saves progress. Awake loads
 * saved data into the player config, initializes the shared dictionaries and game status, and
 * opens the menu after 3.5 seconds. A scene change runs as a chain. SwitchScene marks PreLoading,
 * waits 0.3 seconds and switches the player's movement mode. The scene then loads and unused
 * assets are unloaded. Finally the map is placed and the state becomes PostLoading. Quitting
 * writes the player's level and exp back to the save store.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using DG.Tweening;
using UniRx;

public class MainManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake and cleared on destroy; other scripts reach the manager through it.
    /// </summary>
    public static MainManager Instance;

    public DataStore dataStoreTemple;
    public PlayerConfigValue playerConfigValue;
    public PlayableDirector director;
    public MapManager mapCoverPrefab;
    public MapManager mapStartPrefab;
    public MapManager bossMapPrefab;
    public GameStatus gameStatus;
    public EnemyDic enemyDic;
    public ItemDic itemDic;
    public WeaponCfg defaultWeapon;
    public I18n i18nDic;
    public IntValue travelBossCount; 
    public int meetBossTime = 1;
    public FloatValue bossHP;
    public bool joystickEnable = true;
    public StartShowCfgValue showStream;
    public StartShowCfg startShow;

    protected void Awake() {
        // Kept across scene loads so the switch chain it starts is not destroyed by the load.
        DontDestroyOnLoad(gameObject);
        Instance = this;

        // Runs first so the player level and exp hold saved values before the other initializers.
        LoadConfig();
        gameStatus.Init();
        enemyDic.Init();
        itemDic.Init();
        i18nDic.Init();
        
        Observable.Timer(TimeSpan.FromSeconds(3.5f))
            .Subscribe(_ => {
                SwitchScene("Menu", mapCoverPrefab, PlayerMoveType.onMobile);
            });
    }

    protected void OnDestroy() {
        if (Instance != null) {
            Instance = null;
        }
    }

    protected void OnApplicationQuit() {
        // Copies the live level and exp into the save store before writing it out.
        DataStore.Instance.level = playerConfigValue.playerLevel.prop.Value;
        DataStore.Instance.exp = playerConfigValue.playerExp.prop.Value;
        DataStore.Instance.SaveToJSON();
    }

    /// <summary>
    /// Starts a new run: clears the boss counter and boss HP, resets the player, gives the default
    /// weapon, loads Game on foot, then sets the start-show flag.
    /// </summary>
    public void InitStart() {

        travelBossCount.prop.Value = 0;
        bossHP.prop.Value = 0;

        PlayerControl.Instance.Init();
        WeaponManager.Instance.AddWeapon(defaultWeapon);
        
        SwitchScene("Game", mapStartPrefab, PlayerMoveType.onFoot);
        showStream.isShow.Value = true;
    }

    public void OnRestart(){
        travelBossCount.prop.Value = 0;
    }

    /// <summary>
    /// True only when the counter equals meetBossTime exactly; with meetBossTime 1, a count of 2
    /// gives false.
    /// </summary>
    public bool IsBossMap()
    {
        return travelBossCount.prop.Value == meetBossTime;
    }   

    public void BossMap()
    {
        SwitchScene("Game", bossMapPrefab, PlayerMoveType.onFoot);
    }

    public void SwitchScene(string sceneName, MapManager map, PlayerMoveType type)
    {
        // Only PreLoading blocks a new request, so a second call during the 0.3 second wait is
        // dropped.
        if (gameStatus.gameState.Value == GameState.PreLoading)
        {
            return;
        }

        gameStatus.gameState.Value = GameState.PreLoading;
        Observable.Timer(TimeSpan.FromSeconds(0.3f))
            .Subscribe(_ => {
                if (type == PlayerMoveType.onFoot)
                {
                    PlayerControl.Instance.ChangeToOnFoot();
                }
                else
                {
                    PlayerControl.Instance.ChangeToOnMobile();
                }
                SwitchSceneAsync(sceneName, map, type);
            });
    }

    public void SwitchSceneAsync(string nextSceneName, MapManager nextMap, PlayerMoveType type){
        gameStatus.gameState.Value = GameState.Loading;
        // Last waits until the load operation completes before unloading unused assets.
        SceneManager
            .LoadSceneAsync(nextSceneName)
            .ToObservable()
            .Last()
            .Subscribe(_ => {
                SceneUnload(nextSceneName, nextMap, type);
            });
    }

    private void SceneUnload(string sceneName, MapManager nextMap, PlayerMoveType type) {
        // Runs once the new scene is loaded, freeing assets the old scene left, then continues to
        // post-load setup.
        Resources.UnloadUnusedAssets()
            .ToObservable()
            .Last()
            .Subscribe(_ => {
                UpdateScenePostload(sceneName, nextMap, type);
            });
    }

    private void UpdateScenePostload(string sceneName, MapManager nextMap, PlayerMoveType type) {
        // Names match by prefix, so any scene starting with Game or Menu takes that branch; with
        // no GameManager the Game branch does nothing.
        if (sceneName.StartsWith("Game"))
        {
            if (GameManager.Instance != null)
            {
                GameManager.Instance.StartWith(nextMap);
                GameManager.Instance.gameUI.gameObject.SetActive(type == PlayerMoveType.onFoot);
            }
        }
        else if (sceneName.StartsWith("Menu"))
        {
            MapManager map = Instantiate(nextMap);
            // Puts the map so its position plus bornPt's local offset equals the player's
            // position; player at (5,0,0) and bornPt (1,2,0) place the map at (4,-2,0).
            map.transform.position = PlayerControl.Instance.transform.position - nextMap.bornPt.localPosition;
        }
        // Set after map placement, so PostLoading listeners see the new map already in place.
        gameStatus.gameState.Value = GameState.PostLoading;
        UpdateSceneReady();
    }

    private void UpdateSceneReady() {
        // Stops the timeline director and forces a garbage collection once the scene is ready.
        director.Stop();
        GC.Collect();
    }

    private void LoadConfig() {
        DataStore.LoadFromJSONorDefault(dataStoreTemple);

        playerConfigValue.Init(DataStore.Instance.level, DataStore.Instance.exp);
    }

    public void Register(GameManager gameManager) {
    }

    private void AddTime(){
    }

    public void NextDay() {
        // FinishAll runs only when the active scene is named FinishAll; otherwise nothing happens.
        if (IsAtFinishScene())
        { 
            FinishAll();
        }
        else 
        {
        }
    }  

    public void FinishAll(){
    }

    public bool IsAtFinishScene() {
        string active = SceneManager.GetActiveScene().name;

        // Exact, case-sensitive comparison with the active scene name.
        return active.Equals("FinishAll");
    }
}
