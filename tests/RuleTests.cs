/*
 * Tests the game's rules by building its ScriptableObject assets and components in code and
 * calling their methods directly. It covers weighted item picks and box prices, levelling from
 * experience, the player's item list and effect ratios, move-state utilities, the map stack, and
 * encrypted saving and loading.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// the game's rules, through its own classes; one class, so they run one at a time
public class RuleTests
{
    /// <summary>
    /// Creates the asset and applies the optional setter before returning it, so each test
    /// configures its assets inline.
    /// </summary>
    static T Asset<T>(Action<T> set = null) where T : ScriptableObject
    {
        T a = ScriptableObject.CreateInstance<T>();
        set?.Invoke(a);
        return a;
    }

    /// <summary>
    /// Gives one PlayerConfig per exp threshold, with hp 100 + exp and damage 5. For example,
    /// Levels(5, 12, 30) gives hp 105, 112 and 130.
    /// </summary>
    static PlayerConfigValue Levels(params int[] exps) => Asset<PlayerConfigValue>(p =>
    {
        p.levelList = Asset<PlayerConfigLevelList>(l => l.cfgs = exps.Select(e => new PlayerConfig { exp = e, hp = 100 + e, damage = 5 }).ToArray());
        p.playerLevel = Asset<IntValue>();
        p.playerExp = Asset<IntValue>();
    });

    [Fact]
    public void BoxCfg_PicksByWeightAndThePriceRisesWithEachSale()
    {
        var never = Asset<KeyItemCfg>();
        var always = Asset<StunCfg>();
        var box = Asset<BoxCfg>(b =>
        {
            b.initPrice = 5;
            b.addPrice = 3;
            // A weight of 0 should never be drawn, so all 20 draws must return the weight-2 item.
            b.boxItemList = new[] { new ItemCfgWeight { cfg = never, weight = 0 }, new ItemCfgWeight { cfg = always, weight = 2 } };
        });
        Assert.All(Enumerable.Range(0, 20), _ => Assert.Same(always, box.GetRandomItem()));
        // ComputePrice is checked as initPrice plus addPrice per earlier sale: 0 sales give 5, and
        // 2 sales give 5 + 2 × 3 = 11.
        Assert.Equal(5, box.ComputePrice(0));
        Assert.Equal(11, box.ComputePrice(2));
    }

    [Fact]
    public void PlayerConfigValue_LevelsUpFromExpUpToTheFullLevel()
    {
        PlayerConfigValue p = Levels(5, 12, 30);
        p.Init();
        Assert.Equal(0, p.playerLevel.prop.Value);
        Assert.Equal(0, p.LastLevelExp());
        Assert.Equal(105, p.prop.Value.hp);
        p.playerExp.prop.Value = 4;
        Assert.Equal(0, p.playerLevel.prop.Value);
        p.playerExp.prop.Value = 12;
        Assert.Equal(1, p.playerLevel.prop.Value); // one level a change of exp
        // LastLevelExp is the previous level's threshold: 0 at level 0, 5 at level 1 and 12 at
        // level 2.
        Assert.Equal(5, p.LastLevelExp());
        Assert.False(p.fullLevel.Value);
        p.playerExp.prop.Value = 13;
        Assert.Equal(2, p.playerLevel.prop.Value);
        // Level 2 is the last of the three configs, so fullLevel turns true and more exp cannot
        // raise the level.
        Assert.True(p.fullLevel.Value);
        Assert.Equal(12, p.LastLevelExp());
        p.playerExp.prop.Value = 31; // past the last level's exp
        Assert.Equal(2, p.playerLevel.prop.Value);
        Assert.True(p.fullLevel.Value);

        PlayerConfigValue saved = Levels(5, 12, 30);
        saved.Init(1, 7);
        // hp 112 is the second config (100 + 12), which matches the 1 passed first.
        Assert.Equal(112, saved.prop.Value.hp);
    }

    [Fact]
    public void PlayerItem_CountsItemsTheirRatiosAndRemovesThem()
    {
        var go = new GameObject("Player");
        // Components are added while the object is inactive, so Unity delays their Awake until
        // activation, after every field is set.
        go.SetActive(false);
        var control = go.AddComponent<PlayerControl>();
        control.playerConfigValue = Levels(5);
        control.playerConfigValue.Init();
        control.playerPos = Asset<PositionValue>();
        var player = go.AddComponent<PlayerItem>();
        player.playerMoney = Asset<IntValue>();
        player.descItem = Asset<ItemCfgValue>();
        go.SetActive(true);

        var bap = Asset<IncreaseBAPCfg>(c => { c.effectRatio = 0.2f; c.nextRatio = 0.1f; c.maxRatio = 1f; });
        var key = Asset<KeyItemCfg>();
        Assert.Equal(0f, player.AddRatio(typeof(IncreaseBAPCfg)));
        player.AddItem(bap);
        player.AddItem(bap);
        player.AddItem(key);
        // itemList later holds only the two bap items, so a null item must not be stored.
        player.AddItem(null);
        Assert.Equal(2, player.Count(bap));
        // Two copies give 0.2 + 0.1 = 0.3, compared to four decimal places because of float
        // rounding.
        Assert.Equal(0.3f, player.AddRatio(typeof(IncreaseBAPCfg)), 4);
        Assert.Same(key, player.descItem.prop.Value); // the item just picked up
        Assert.False(player.HasCfg(typeof(KeyItemCfg))); // a key has no effect to register
        // 5 is the damage every config from Levels carries.
        Assert.Equal(5f, player.StickEffect(null)); // no stick: the plain damage

        player.RemoveItem(key);
        Assert.Equal(0, player.Count(key));
        Assert.Equal(new ItemCfg[] { bap, bap }, player.itemList);
        player.Reset();
        Assert.Empty(player.itemList);
        Assert.False(player.HasCfg(typeof(IncreaseBAPCfg)));
        UnityEngine.Object.DestroyImmediate(go);
    }

    [Fact]
    public void ItemCfgs_EffectRatiosGrowWithTheCountWithinTheirLimits()
    {
        // 0.5 + 4 × 0.5 = 2.5 is held to maxRatio 1.
        Assert.Equal(1f, Asset<IncreaseMaxHpCfg>(c => { c.effectRatio = 0.5f; c.nextRatio = 0.5f; c.maxRatio = 1f; }).EffectRatio(5));
        Assert.Equal(0.3f, Asset<IncreaseSpeedCfg>(c => { c.effectRatio = 0.2f; c.nextRatio = 0.1f; c.maxRatio = 1f; }).EffectRatio(2), 4);
        // These assets keep their default fields, so the expected values check those defaults at a
        // count of 3.
        Assert.Equal(4f, Asset<StunCfg>().EffectRatio(3));
        Assert.Equal(20f, Asset<SuckBloodCfg>().EffectRatio(3));
        Assert.Equal(0.4f, Asset<DeadBombCfg>().EffectRatio(3), 4);
        Assert.Equal(3f, Asset<GoldCfg>().EffectRatio(3));
        // the cure heals on every third call when secondsPerCure is 2
        var cure = Asset<IncreaseCureCfg>(c => { c.secondsPerCure = 2; c.hpEffectRatio = 5; c.hpNextRatio = 8; });
        // Each heal with a count of 2 is hpEffectRatio plus hpNextRatio for the second item: 5 + 8
        // = 13.
        Assert.Equal(new float[] { 0, 0, 13, 0, 0, 13, 0, 0 }, Enumerable.Range(0, 8).Select(_ => cure.EffectRatio(2)));
    }

    [Fact]
    public void MoveStates_UtilitiesChooseIdleCatchOrAttackByDistance()
    {
        var idle = Asset<IdleState>(s => s.range = 8);
        var chase = Asset<CatchState>(s => { s.catchRange = 8; s.attackRange = 4; });
        var attack = Asset<AttackState>(s => s.range = 4);
        // OrderByDescending is stable, so on a tie the earliest state in the array wins.
        MoveState Best(float d) => new MoveState[] { idle, chase, attack }.OrderByDescending(s => s.ComputeDistanceUtility(d)).First();
        Assert.Same(idle, Best(9));
        // A distance of 8 is exactly catchRange, and chase wins there; a distance of 4 is exactly
        // attackRange, and attack wins there.
        Assert.Same(chase, Best(8));
        Assert.Same(chase, Best(4.5f));
        Assert.Same(attack, Best(4));
        // These fixed values check what chase and idle return outside the distances where they
        // win.
        Assert.Equal(0.2f, chase.ComputeDistanceUtility(9));
        Assert.Equal(0.3f, chase.ComputeDistanceUtility(1));
        Assert.Equal(0.1f, idle.ComputeDistanceUtility(1));
    }

    [Fact]
    public void MapDispatch_EntersStacksExitsAndResetsMaps()
    {
        var gm = new GameObject("GameManager");
        // gm is never activated, so no Awake or Start runs on it; Instance and player are set by
        // hand.
        gm.SetActive(false);
        GameManager.Instance = gm.AddComponent<GameManager>();
        GameManager.Instance.player = gm.AddComponent<PlayerControl>();
        var dispatch = gm.AddComponent<MapDispatch>();
        MapManager Map(float x)
        {
            var go = new GameObject("Map" + x);
            go.SetActive(false);
            var map = go.AddComponent<MapManager>();
            map.bornPt = new GameObject("Born").transform;
            map.bornPt.SetParent(go.transform);
            go.transform.position = new Vector3(x, 0, 0);
            return map;
        }
        MapManager a = Map(0), b = Map(20);
        string error = null;
        // Keeps the text of the last error log, so ExitMap on a stack that is too short can be
        // checked without an exception.
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error) error = text; };
        Application.logMessageReceived += log;

        dispatch.EnterMap(a, Vector3.zero);
        dispatch.EnterMap(b, new Vector3(3, 4, 5));
        Assert.False(a.gameObject.activeSelf);
        Assert.True(b.gameObject.activeSelf);
        // Entering b hides a and moves the GameManager object to b's Born point, at local zero
        // under a map placed at x = 20.
        Assert.Equal(new Vector3(20, 0, 0), gm.transform.position);
        dispatch.ExitMap();
        Assert.True(a.gameObject.activeSelf);
        Assert.False(b.gameObject.activeSelf);
        // ExitMap brings back a and places the object at the point given when b was entered: (3,
        // 4, 5) comes back as (3, 4, 0).
        Assert.Equal(new Vector3(3, 4, 0), gm.transform.position);
        Assert.Null(error);
        dispatch.ExitMap();
        // A second ExitMap, with only the first map left, logs this error instead of throwing.
        Assert.Equal("MapDispatch peek null on ExitMap", error);
        dispatch.EnterMap(a, Vector3.zero);
        dispatch.Reset();
        Assert.False(a.gameObject.activeSelf);
        Assert.Empty(dispatch.mapStack);
        // The handler is removed and the objects are destroyed, so nothing leaks into other tests.
        Application.logMessageReceived -= log;
        foreach (var o in new[] { gm, a.gameObject, b.gameObject }) UnityEngine.Object.DestroyImmediate(o);
    }

    [Fact]
    public void DataStore_DefaultsFromItsTemplateThenLoadsWhatItSavedEncrypted()
    {
        string home = Environment.GetEnvironmentVariable("HOME");
        // A fresh HOME means no save file exists yet, so the first load must fall back to the
        // template; the finally block puts the old HOME back.
        Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);
        try
        {
            var template = Asset<DataStore>(d => { d.level = 2; d.exp = 20; });
            DataStore.LoadFromJSONorDefault(template);
            // Instance is a separate object, so changing its exp leaves the template at 20.
            Assert.NotSame(template, DataStore.Instance);
            Assert.Equal(2, DataStore.Instance.level);
            DataStore.Instance.exp = 25;
            DataStore.Instance.SaveToJSON();

            string file = Utility.SavedDataPath("DataStore_0");
            string text = File.ReadAllText(file);
            Assert.DoesNotContain("exp", text);
            // Applying EncryptDecrypt twice gives back the original text, so one function both
            // encrypts and decrypts.
            Assert.Equal(text, EncryptorDecryptor.EncryptDecrypt(EncryptorDecryptor.EncryptDecrypt(text)));
            DataStore.LoadFromJSONorDefault(template);
            // The second load reads the saved 25, not the template's 20.
            Assert.Equal(25, DataStore.Instance.exp);
            Assert.Equal(2, DataStore.Instance.level);
        }
        finally
        {
            Environment.SetEnvironmentVariable("HOME", home);
        }
    }
}
