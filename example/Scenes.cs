// The host's part of Unity's scenes: each is built when SceneManager.sceneLoaded names it, its
// objects inactive until their fields are set, as Unity loads them.
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each loaded scene's objects from Content's fields, so Content.Build must have run before
/// any scene loads.
/// </summary>
static class Scenes
{
    public static Button loseButton;

    /// <summary>
    /// Everything goes under an inactive root named after the scene, which is activated only at the
    /// end. So every Awake here runs after all fields are set. A scene with any other name gets
    /// only an empty root.
    /// </summary>
    public static void Build(Scene scene, LoadSceneMode mode)
    {
        var root = new GameObject(scene.name);
        root.SetActive(false);
        Transform t = root.transform;
        switch (scene.name)
        {
            case "Boot":
                Content.Add<MenuManager>(Content.Obj("MenuManager", t), m => m.managersPrefab = Content.managers);
                break;
            case "Menu":
                Content.Add<CoverManager>(Content.Obj("CoverManager", t));
                break;
            case "Game":
                if (MainManager.Instance == null)
                {
                    // the Game scene started on its own has its player, camera and map
                    GameObject player = Object.Instantiate(Content.managers.transform.Find("Player").gameObject, t);
                    Content.MainCamera(t, player);
                    Object.Instantiate(Content.startMap, t);
                }
                GameObject gm = Content.Obj("GameManager", t);
                Content.Add<GameManager>(gm, g =>
                {
                    g.mapDispatch = Content.Add<MapDispatch>(gm);
                    g.gameStatus = Content.gameStatus;
                    g.playerConfigValue = Content.playerConfig;
                    g.showStream = Content.showStream;
                    g.startShowCfg = Content.startShow;
                    g.enemyDic = Content.enemyDic;
                    g.itemDic = Content.itemDic;
                    g.i18nDic = Content.i18n;
                });
                GameObject ui = Content.Obj("GameUI", t);
                GameObject lose = Content.Obj("LosePanel", ui.transform);
                lose.SetActive(false);
                // Kept in a static field so it can be reached from outside the scene.
                loseButton = Content.Add<Button>(Content.Obj("RestartButton", lose.transform));
                // Each label is a Text on its own child of GameUI.
                Text Label(string name) => Content.Add<Text>(Content.Obj(name, ui.transform));
                GameUI gameUI = Content.Add<GameUI>(ui, u =>
                {
                    u.gameStatus = Content.gameStatus;
                    u.playerHP = Content.playerHP;
                    u.playerMaxHP = Content.playerMaxHP;
                    u.playerMoney = Content.playerMoney;
                    u.descItem = Content.descItem;
                    u.i18nDic = Content.i18n;
                    u.losePanel = lose;
                    u.hpText = Label("HP");
                    u.moneyText = Label("Money");
                    u.itemNameText = Label("ItemName");
                    u.itemDescText = Label("ItemDesc");
                });
                // Added after GameUI exists. Pressing the button sets the game state to Restart.
                loseButton.onClick.AddListener(gameUI.Restart);
                // Only MainVCam starts active.
                CinemachineVirtualCamera VCam(string name, bool on)
                {
                    GameObject v = Content.Obj(name, t);
                    v.SetActive(on);
                    Content.Add<PixelDensityVCamera>(v);
                    return Content.Add<CinemachineVirtualCamera>(v);
                }
                // VCamSwitch gets the same shakeSignal held by the shared shake asset.
                Content.Add<VCamSwitch>(Content.Obj("VCamSwitch", t), v => { v.mainVcam = VCam("MainVCam", true); v.ShakeVcam = VCam("ShakeVCam", false); v.shakeSignal = Content.shakeSignal; });
                break;
        }
        // Activating the root wakes the whole scene at once, with every field already set.
        root.SetActive(true);
    }
}
