// The host's part of Unity's project: the assets and prefabs, built in code. Art is blank, clips
// are silent, every collider is a BoxCollider2D. Prefabs are children of one inactive root.
using System;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Holds the templates and shared assets that Build creates once. Scenes.Build reads the public
/// static fields, so Build must run before any scene that uses them is built.
/// </summary>
static class Content
{
    /// <summary>
    /// These are shared value assets. The same instance is handed to the prefab components here and
    /// to the scene objects in Scenes.Build, which is how those objects share state.
    /// </summary>
    public static GameStatus gameStatus;
    public static FloatValue playerHP, playerMaxHP, bossHP;
    public static IntValue playerMoney, playerLevel, playerExp, shakeSignal;
    public static BoolValue eNote;
    public static PlayerConfigValue playerConfig;
    public static ItemCfgValue descItem;
    public static I18n i18n;
    public static EnemyDic enemyDic;
    public static ItemDic itemDic;
    public static StartShowCfgValue showStream;
    public static StartShowCfg startShow;
    public static GameObject managers;
    public static MapManager startMap;

    /// <summary>
    /// Parent of every template made by Prefab. Build sets it, so Prefab and every helper that
    /// calls it must only run after Build has created the root.
    /// </summary>
    static Transform prefabs;
    /// <summary>
    /// One empty sprite serves as the icon of every item and as both faces of the box.
    /// </summary>
    static readonly Sprite blank = new Sprite { name = "blank" };

    /// <summary>
    /// Every call returns a new clip object, so clips with the same name, such as the several
    /// "attack" clips, are still separate objects.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// Creates the asset, names it, then runs the optional setter on it before returning, so an
    /// asset can be configured in one expression. With no setter, only the name is set.
    /// </summary>
    public static T Asset<T>(string name, Action<T> set = null) where T : ScriptableObject
    {
        T a = ScriptableObject.CreateInstance<T>();
        a.name = name;
        set?.Invoke(a);
        return a;
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the given coordinates as local ones under
    /// parent. z is always 0, and a null layer leaves the object on its default layer.
    /// </summary>
    public static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, string layer = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        if (layer != null) go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    /// <summary>
    /// Any setter runs right after AddComponent. Because templates live under an inactive root,
    /// their fields are wired before any Awake of theirs can run.
    /// </summary>
    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    /// <summary>
    /// A trigger collider reports overlaps without blocking movement; a non-trigger one blocks.
    /// </summary>
    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = false) =>
        Add<BoxCollider2D>(go, c => { c.size = new Vector2(w, h); c.isTrigger = trigger; });

    /// <summary>
    /// Gravity scale 0 keeps the body from falling; it moves only when something sets its velocity
    /// or applies force.
    /// </summary>
    static Rigidbody2D Body(GameObject go, float mass = 1f) => Add<Rigidbody2D>(go, r => { r.mass = mass; r.gravityScale = 0; });

    /// <summary>
    /// Only the root is inactive, so the template's own active flag stays true and a copy made by
    /// Instantiate is active once it sits under an active parent.
    /// </summary>
    static GameObject Prefab(string name, string layer = null) => Obj(name, prefabs, 0, 0, layer);

    /// <summary>
    /// A filter that passes only colliders on the named layer, for overlap queries that should hit,
    /// for example, only enemies.
    /// </summary>
    static ContactFilter2D Filter(string layer) => new ContactFilter2D { useLayerMask = true, layerMask = LayerMask.GetMask(layer) };

    /// <summary>
    /// Returns the component rather than the object, so it can be stored directly as a prefab
    /// reference.
    /// </summary>
    static T Effect<T>(string name) where T : Component
    {
        GameObject go = Prefab(name);
        Add<SpriteRenderer>(go);
        return Add<T>(go);
    }

    /// <summary>
    /// Generic over the HurtText subtype so ItemTextEffect gets the same TextMeshPro wiring. The
    /// return type is the base class, which is why the caller casts back.
    /// </summary>
    static HurtText FloatText<T>(string name) where T : HurtText
    {
        GameObject go = Prefab(name);
        return Add<T>(go, h => h.text = Add<TextMeshPro>(go));
    }

    /// <summary>
    /// The object is named after its layer, so ground strips appear as objects named "Ground".
    /// </summary>
    static void Wall(Transform map, float x, float y, float w, float h, string layer = "Wall") => Box(Obj(layer, map, x, y, layer), w, h);

    /// <summary>
    /// Encloses a rectangle of half-size halfW by halfH around the map origin. With halfW 4 and
    /// halfH 4: the top and bottom walls are 10 wide at y ±4.5, and the side walls are 8 tall at x
    /// ±4.5. The extra 2 units on the top and bottom walls cover the corners the side walls leave
    /// open.
    /// </summary>
    static void Walls(Transform map, float halfW, float halfH)
    {
        Wall(map, 0, halfH + 0.5f, halfW * 2 + 2, 1);
        Wall(map, 0, -halfH - 0.5f, halfW * 2 + 2, 1);
        Wall(map, -halfW - 0.5f, 0, 1, halfH * 2);
        Wall(map, halfW + 0.5f, 0, 1, halfH * 2);
    }

    /// <summary>
    /// The born point is a child object at (bornX, bornY) in the map's local space.
    /// </summary>
    static MapManager Map(string name, float bornX = 0, float bornY = 0)
    {
        GameObject go = Prefab(name);
        return Add<MapManager>(go, m => m.bornPt = Obj("BornPt", go.transform, bornX, bornY).transform);
    }

    /// <summary>
    /// A pick-up with a fixed cfg, on the Item layer with a 0.8-unit trigger, so the player
    /// overlaps it instead of bumping into it.
    /// </summary>
    static ItemOnMap Lying(Transform map, ItemCfg cfg, float x, float y)
    {
        GameObject go = Obj(cfg.name, map, x, y, "Item");
        Box(go, 0.8f, 0.8f, true);
        return Add<ItemOnMap>(go, i => { i.cfg = cfg; i.spRenderer = Add<SpriteRenderer>(go); });
    }

    /// <summary>
    /// Every door gets a 1-unit trigger. With no setter, the door component keeps its own defaults.
    /// </summary>
    static T Door<T>(Transform map, string name, float x, float y, Action<T> set = null) where T : EKeyDoor
    {
        GameObject go = Obj(name, map, x, y);
        Box(go, 1, 1, true);
        return Add(go, set);
    }

    /// <summary>
    /// Builds in dependency order: value assets; effects, weapons and items that use them; enemies;
    /// boxes; maps; and last the Managers template that refers to the maps. Everything hangs off
    /// one inactive root, so no added component wakes while its fields are still unset.
    /// </summary>
    public static void Build()
    {
        var root = new GameObject("Prefabs");
        // Set inactive before anything is added under it, so none of the components below wakes
        // early.
        root.SetActive(false);
        // The root survives scene loads, because the scenes built later copy from these templates.
        UnityEngine.Object.DontDestroyOnLoad(root);
        prefabs = root.transform;

        gameStatus = Asset<GameStatus>("GameStatus");
        playerHP = Asset<FloatValue>("PlayerHP");
        playerMaxHP = Asset<FloatValue>("PlayerMaxHP");
        bossHP = Asset<FloatValue>("BossHP");
        // Kept local because only BossControl below needs it.
        FloatValue bossMaxHP = Asset<FloatValue>("BossMaxHP");
        playerMoney = Asset<IntValue>("PlayerMoney");
        playerLevel = Asset<IntValue>("PlayerLevel");
        playerExp = Asset<IntValue>("PlayerExp");
        shakeSignal = Asset<IntValue>("ShakeSignal");
        // Kept local because only MainManager at the end receives it.
        IntValue travelBossCount = Asset<IntValue>("TravelBossCount");
        eNote = Asset<BoolValue>("EButtonNote");
        BoolValue firePress = Asset<BoolValue>("FirePress");
        PositionValue playerPos = Asset<PositionValue>("PlayerPos");
        PositionValue bossPos = Asset<PositionValue>("BossPos");
        Vector2Value fireAxis = Asset<Vector2Value>("FireAxis");
        descItem = Asset<ItemCfgValue>("DescItem");
        showStream = Asset<StartShowCfgValue>("ShowStream");
        startShow = Asset<StartShowCfg>("StartShow");

        // Four configs in order; hp rises 100, 120, 150, 200 down the list.
        var levels = Asset<PlayerConfigLevelList>("PlayerLevels", l => l.cfgs = new[]
        {
            new PlayerConfig { hp = 100, exp = 5, money = 10, damage = 5, moveSpeed = 5, curePerSecond = 1 },
            new PlayerConfig { hp = 120, exp = 12, money = 15, damage = 6, moveSpeed = 5, curePerSecond = 1 },
            new PlayerConfig { hp = 150, exp = 30, money = 20, damage = 7, moveSpeed = 5.5f, curePerSecond = 2 },
            new PlayerConfig { hp = 200, exp = 60, money = 25, damage = 8, moveSpeed = 6, curePerSecond = 2 },
        });
        // Links the level list to the same playerLevel and playerExp instances that LevelUpTrigger
        // and the enemy configs receive below.
        playerConfig = Asset<PlayerConfigValue>("PlayerConfigValue", p => { p.levelList = levels; p.playerLevel = playerLevel; p.playerExp = playerExp; });

        var noise = Asset<NoiseSettings>("Noise");
        // The same amplitude and frequency on X and Y make the shake equally strong on both axes.
        noise.PositionNoise[0].X = new NoiseSettings.NoiseParams { Amplitude = 0.3f, Frequency = 2 };
        noise.PositionNoise[0].Y = new NoiseSettings.NoiseParams { Amplitude = 0.3f, Frequency = 2 };
        // One shake asset serves weapon recoil, both boss attacks and the player being hit. It
        // holds the same shakeSignal that Scenes.Build gives to VCamSwitch.
        var shake = Asset<CameraShakeValue>("CameraShake", s => { s.noiseSettings = noise; s.RunTimeNoise = Asset<NoiseSettings>("RunTimeNoise"); s.shakeSignal = shakeSignal; });
        // Gold pick-ups use this config, so their follow target is the player's position value.
        var follow = Asset<FollowCfg>("FollowCfg", f => f.targetPos = playerPos);

        // effects
        AnimEffect shotEnemy = Effect<AnimEffect>("ShotEnemy"), shotWall = Effect<AnimEffect>("ShotWall"), bomb = Effect<AnimEffect>("Bomb");
        // One hurt-text template is shared by every enemy config and by PlayerControl.
        HurtText hurtText = FloatText<HurtText>("HurtText");
        // FloatText returns the base type, so the cast recovers ItemTextEffect for the Cure and
        // SuckBlood items.
        var itemText = (ItemTextEffect)FloatText<ItemTextEffect>("ItemTextEffect");
        // The rocket sits on the Bullet layer, with its own body, a solid 0.3 box and an audio
        // source.
        GameObject rocketGo = Prefab("Rocket", "Bullet");
        Body(rocketGo);
        Box(rocketGo, 0.3f, 0.3f);
        Add<AudioSource>(rocketGo);
        // Its filter restricts hits to the Enemy layer. The visible part is a separate "Sprite"
        // child handed over as SpObj.
        RocketEffect rocket = Add<RocketEffect>(rocketGo, r => { r.filter2D = Filter("Enemy"); r.SpObj = Obj("Sprite", rocketGo.transform); });
        NetEffect net = Add<NetEffect>(Prefab("Net"), n => n.filter2D = Filter("Enemy"));

        // pick-ups
        GameObject itemGo = Prefab("ItemOnMap", "Item");
        Box(itemGo, 0.8f, 0.8f, true);
        // Built without a cfg, unlike the pick-ups placed by Lying. It becomes itemOnMapPrefab of
        // every item below.
        ItemOnMap itemOnMap = Add<ItemOnMap>(itemGo, i => i.spRenderer = Add<SpriteRenderer>(itemGo));
        GameObject goldGo = Prefab("GoldOnMap");
        // FollowBehavior gets the config whose target is playerPos.
        Add<FollowBehavior>(goldGo, f => f.cfg = follow);
        GoldOnMap goldOnMap = Add<GoldOnMap>(goldGo, g => g.spRenderer = Add<SpriteRenderer>(goldGo));

        // weapons
        var bulletCfg = Asset<BulletCfg>("BulletCfg", b => { b.shotEnemyPrefab = shotEnemy; b.shotWallPrefab = shotWall; b.speed = 12; });
        // Player bullets go on the Bullet layer with a solid 0.2 box.
        GameObject bulletGo = Prefab("PlayerBullet", "Bullet");
        Box(bulletGo, 0.2f, 0.2f);
        // The rigidbody is created inside the setter, so the same body is both added to the object
        // and stored in rb.
        PlayerBullet bullet = Add<PlayerBullet>(bulletGo, b => { b.cfg = bulletCfg; b.rb = Body(bulletGo); });
        // With WeaponManager, holding fire allows one shot every 0.25 s while clipNum is above
        // zero. An empty clip is refilled to 6 after 1 s.
        var gunCfg = Asset<GunCfg>("Gun", g => { g.bulletPrefab = bullet; g.fireInterval = 0.25f; g.clipBulletNum = 6; g.reFullTime = 1f; });
        // Knife hits use damageRatio 2 and go through a filter that only passes the Enemy layer.
        var knifeCfg = Asset<KnifeCfg>("Knife", k => { k.knifeBulletCfg = Asset<BulletCfg>("KnifeCfg", b => { b.shotEnemyPrefab = shotEnemy; b.shotWallPrefab = shotWall; b.damageRatio = 2; }); k.filter2D = Filter("Enemy"); k.fireInterval = 0.4f; k.clipBulletNum = 100; });
        // Gives both weapon configs the same item type, shake and sounds. Each gets a template
        // named after its asset, "Gun" or "Knife".
        foreach (WeaponCfg w in new WeaponCfg[] { gunCfg, knifeCfg })
        {
            GameObject go = Prefab(w.name);
            w.type = ItemType.Weapon;
            w.cameraShake = shake;
            w.fireAudio = Clip("fire");
            w.rechargeAudio = Clip("recharge");
            // WeaponManager.AddWeapon instantiates this template under the player's gun transform.
            w.weaponPrefab = Add<Weapon>(go, x =>
            {
                x.cfg = w;
                // The fire point is 0.9 units along the weapon's local x.
                x.firePoint = Obj("FirePoint", go.transform, 0.9f).transform;
                x.gunRender = Add<SpriteRenderer>(go);
                x.gunFire = Add<Animator>(go);
                x.audioS = Add<AudioSource>(go);
            });
        }

        // items: one asset of every kind
        GoldCfg gold = Asset<GoldCfg>("Gold", g => { g.amount = 5; g.playerMoney = playerMoney; g.goldPrefab = goldOnMap; });
        // The key is dropped by the boss, placed in the start map, and needed by the cover door.
        KeyItemCfg key = Asset<KeyItemCfg>("Key");
        // Order matters. Index 0 is gold and 1 is key: boxes skip both, and the room lays out
        // every item from index 1 on.
        ItemCfg[] items =
        {
            gold, key,
            Asset<IncreaseMaxHpCfg>("MaxHp"),
            Asset<IncreaseSpeedCfg>("Speed", s => s.effectPrefab = Effect<AnimEffect>("SpeedUp")),
            Asset<IncreaseCureCfg>("Cure", c => c.effectPrefab = itemText),
            Asset<IncreaseBAPCfg>("BigAttack"),
            Asset<StickCfg>("Stick", s => s.effectPrefab = Effect<AnimEffect>("StickHit")),
            Asset<StunCfg>("Stun"),
            Asset<SuckBloodCfg>("SuckBlood", s => s.effectPrefab = itemText),
            Asset<DeadBombCfg>("DeadBomb", d => { d.bombPrefab = bomb; d.filter2D = Filter("Enemy"); d.bombRadius = 2; }),
            Asset<NetCfg>("Net", n => { n.gameStatus = gameStatus; n.netPrefab = net; }),
            Asset<RocketCfg>("Rocket", r => { r.rocketPrefab = rocket; r.bombPrefab = bomb; }),
            gunCfg, knifeCfg,
        };
        // Text keys are the asset name plus "_name" or "_desc", matching the I18n entries built
        // next. For example, "Speed" gives "Speed_name" and "Speed_desc".
        foreach (ItemCfg i in items)
        {
            i.nameKey = i.name + "_name";
            i.descKey = i.name + "_desc";
            i.icon = blank;
            i.itemOnMapPrefab = itemOnMap;
        }
        itemDic = Asset<ItemDic>("ItemDic", d => d.cfgs = items);
        // Each tuple becomes two entries, so the 14 tuples give 28. I18n.Init must run before Get
        // can find them.
        i18n = Asset<I18n>("I18n", d => d.items = new[]
        {
            ("Gold", "Gold", "Money to buy from boxes"), ("Key", "Key", "Opens a locked door"),
            ("MaxHp", "Heart", "Raises max HP"), ("Speed", "Boots", "Walk faster"),
            ("Cure", "Herb", "Heals over time"), ("BigAttack", "Lucky Charm", "More critical hits"),
            ("Stick", "Stick", "More damage to healthy enemies"), ("Stun", "Stun Gun", "Hit enemies cannot move"),
            ("SuckBlood", "Fang", "Heal on every hit"), ("DeadBomb", "Bomb", "Dead enemies explode"),
            ("Net", "Net", "Hurts enemies nearby"), ("Rocket", "Rocket", "Fires homing rockets"),
            ("Gun", "Gun", "Shoots bullets"), ("Knife", "Knife", "Strikes up close"),
        }.SelectMany(t => new[] { new I18nItem { key = t.Item1 + "_name", text = t.Item2 }, new I18nItem { key = t.Item1 + "_desc", text = t.Item3 } }).ToArray());

        // enemies
        var moveCfg = Asset<EnemyMoveCfg>("EnemyMove", m => { m.playerPos = playerPos; m.moveSpeed = 2; m.frozenTime = 0.5f; });
        // The idle and chase ranges are both 8.
        var idle = Asset<IdleState>("Idle", s => s.range = 8);
        var chase = Asset<CatchState>("Catch", s => { s.catchRange = 8; s.attackRange = 4; });
        var gunAttack = Asset<AttackState>("GunAttack", s => s.range = 4);
        var knifeAttack = Asset<AttackState>("KnifeAttack", s => s.range = 1.5f);
        // The three AttackState assets differ only in range. The boss's 100 exceeds the 20 by 14
        // floor inside the boss map's walls.
        var bossAttack = Asset<AttackState>("BossAttack", s => s.range = 100);
        var enemyBulletCfg = Asset<EnemyBulletCfg>("EnemyBulletCfg", b => { b.damage = 8; b.speed = 8; });
        GameObject ebGo = Prefab("EnemyBullet", "EnemyBullet");
        Box(ebGo, 0.2f, 0.2f);
        // Enemy bullets sit on their own EnemyBullet layer, and the rigidbody is stored in rb as
        // it is created.
        EnemyBullet enemyBullet = Add<EnemyBullet>(ebGo, b => { b.cfg = enemyBulletCfg; b.rb = Body(ebGo); });

        // Builds one enemy template in this order: weapon config, root with body, collider and
        // sprite, a body child with a flash, a Weapon child, the EnemyCfg asset, movement and
        // weapon components, and finally the controller, which becomes cfg.prefab. set runs after
        // the shared defaults so it can override them. setController receives the controller and
        // its body child.
        EnemyCfg Enemy<TController>(string name, float size, EnemyWeaponCfg weaponCfg, AttackState attack, MoveState[] states, Action<EnemyCfg> set, Action<TController, GameObject> setController = null)
            where TController : EnemyController
        {
            // The name given at creation is replaced, so GunEnemy's weapon config ends up as
            // "GunEnemyWeapon".
            weaponCfg.name = name + "Weapon";
            weaponCfg.gameStatus = gameStatus;
            weaponCfg.playerPos = playerPos;
            weaponCfg.attackSound = Clip("attack");
            GameObject go = Prefab(name, "Enemy");
            Body(go);
            Box(go, size, size);
            Add<SpriteRenderer>(go);
            // Only the boss's body child is named "BossBody".
            GameObject body = Obj(name == "Boss" ? "BossBody" : "Body", go.transform);
            Add<SpriteRenderer>(body);
            Add<EnemyFlash>(body);
            GameObject weapon = Obj("Weapon", go.transform);
            var cfg = Asset<EnemyCfg>(name, c =>
            {
                c.moveCfg = moveCfg;
                c.weaponCfg = weaponCfg;
                c.hurtTextPrefab = hurtText;
                c.playerExp = playerExp;
                c.behitSound = Clip("behit");
                c.deadSound = Clip("dead");
                // mass is set before set(c), so a caller can still change it.
                c.mass = 1;
                set(c);
            });
            Add<EnemyMove>(go, m => m.states = states);
            // The fire point sits size/2 + 0.4 along the weapon's x: 0.8 for the 0.8-sized
            // enemies, 0.9 for the boss.
            Add<EnemyWeapon>(go, w => { w.attackState = attack; w.weapon = weapon.transform; w.firePoint = Obj("FirePoint", weapon.transform, size / 2 + 0.4f).transform; });
            // The controller is added after EnemyMove and EnemyWeapon. Its Animator goes on the
            // body child, and setController runs inside the same setter.
            cfg.prefab = Add<TController>(go, e => { e.cfg = cfg; e.aSource = Add<AudioSource>(go); e.anim = Add<Animator>(body); setController?.Invoke(e, body); });
            return cfg;
        }

        // The gun enemy has hp 15, gives 6 exp and drops gold. Its move states are idle, chase and
        // gun attack.
        EnemyCfg gunEnemy = Enemy<EnemyController>("GunEnemy", 0.8f, Asset<EnemyGunCfg>("", g => g.bulletPrefab = enemyBullet), gunAttack, new MoveState[] { idle, chase, gunAttack },
            c => { c.hp = 15; c.exp = 6; c.item = gold; });
        EnemyCfg knifeEnemy = Enemy<EnemyController>("KnifeEnemy", 0.8f, Asset<EnemyKnifeCfg>("", k => { k.damage = 12; k.speedRatio = 3; k.delayTime = 0.3f; k.filter2D = Filter("Player"); }), knifeAttack, new MoveState[] { idle, chase, knifeAttack },
            c => { c.hp = 20; c.exp = 6; c.item = gold; });
        var bossEnd = Asset<StartShowCfg>("BossEnd");
        var bossStart = Asset<StartShowCfg>("BossStart");
        // The boss has only its attack state, gives 50 exp and drops the key.
        EnemyCfg boss = Enemy<BossControl>("Boss", 1f, Asset<Boss1GunCfg>("", g => { g.bulletPrefab = enemyBullet; g.bossAttack1Shake = shake; g.bossAttack2Shake = shake; g.attack2Sound = Clip("attack2"); g.attackCoolTime = 3; }), bossAttack, new MoveState[] { bossAttack },
            c => { c.hp = 20; c.exp = 50; c.item = key; },
            (b, body) =>
            {
                // attack1firept sits 1.2 units below the boss's body; attack2firept sits at the
                // body's origin.
                Obj("attack1firept", body.transform, 0, -1.2f);
                Obj("attack2firept", body.transform);
                Add<PlayableDirector>(b.gameObject);
                b.deadboomSmall = bomb;
                b.deadboomBig = Effect<AnimEffect>("BigBoom");
                b.bossHP = bossHP;
                b.bossMaxHP = bossMaxHP;
                b.showStream = showStream;
                b.bossStartShow = bossStart;
                b.bossEndShow = bossEnd;
                b.gameStatus = gameStatus;
                b.bossPosition = bossPos;
            });
        // The dictionary holds the three configs in the order gun enemy, knife enemy, boss.
        enemyDic = Asset<EnemyDic>("EnemyDic", d => d.cfgs = new[] { gunEnemy, knifeEnemy, boss });

        // boxes
        var boxCfg = Asset<BoxCfg>("BoxCfg", b =>
        {
            // initPrice and addPrice are both 5.
            b.initPrice = 5;
            b.addPrice = 5;
            // Skip(2) drops gold and key. The 12 items left get weight 2, or 1 for the two
            // weapons, 22 in all.
            b.boxItemList = items.Skip(2).Select(i => new ItemCfgWeight { cfg = i, weight = i is WeaponCfg ? 1 : 2 }).ToArray();
        });
        GameObject boxGo = Prefab("RandomBox");
        // A 2 by 2 trigger around the box.
        Box(boxGo, 2, 2, true);
        Add<AudioSource>(boxGo);
        Add<BoxAnim>(boxGo, a => { a.srenderer = Add<SpriteRenderer>(boxGo); a.open = blank; a.close = blank; });
        RandomBox randomBox = Add<RandomBox>(boxGo, b =>
        {
            // Items from the box are placed 1.5 units below it.
            b.ItemPlacePt = Obj("ItemPlacePt", boxGo.transform, 0, -1.5f).transform;
            b.boxAudioCfg = Asset<BoxAudioCfg>("BoxAudio", a => { a.openedAudioClip = Clip("opened"); a.failedAudioClip = Clip("failed"); a.resetAudioClip = Clip("reset"); });
            b.priceText = Add<TextMeshPro>(Obj("Price", boxGo.transform, 0, 1));
            b.gameStatus = gameStatus;
        });
        boxGo.GetComponent<EButtonNote>().showNoteStream = eNote;
        // BoxSpawnPt in the start map receives this config together with the box template.
        var randomBoxCfg = Asset<RandomBoxCfg>("RandomBoxCfg", r => { r.boxCfg = boxCfg; r.boxPrefab = randomBox; });

        // maps
        MapManager room = Map("RoomMap", -3);
        // The room is 8 by 8 inside its walls, the player is born at (-3, 0), and the PreDoor sits
        // at x -4.2, just past the left wall's inner edge.
        Walls(room.transform, 4, 4);
        Door<PreDoor>(room.transform, "PreDoor", -4.2f, 0);
        // Lays out items 1 to 13 in rows of four, 1.5 apart from x -2, with rows 2 apart from y 3.
        // For i = 5: (i-1)%4 is 0 and (i-1)/4 is 1, giving (-2, 1). For i = 13 the result is (-2,
        // -3).
        for (int i = 1; i < items.Length; i++) Lying(room.transform, items[i], -2 + (i - 1) % 4 * 1.5f, 3 - (i - 1) / 4 * 2f);

        MapManager riding = Map("RidingMap");
        // The riding map has only a 60-wide ground strip at y -0.9 on the Ground layer, which the
        // on-mobile ground check looks for.
        Wall(riding.transform, 0, -0.9f, 60, 1, "Ground");

        MapManager bossMap = Map("BossMap");
        Walls(bossMap.transform, 10, 7);
        // The boss spawns at (0, 5) in a 20 by 14 room.
        Add<EnemySpawnPt>(Obj("BossSpawn", bossMap.transform, 0, 5), s => s.enemy = boss);

        startMap = Map("StartMap");
        Transform t = startMap.transform;
        // The start map is 24 by 16 inside its walls.
        Walls(t, 12, 8);
        Add<EnemySpawnPt>(Obj("GunSpawn", t, 8, 5), s => s.enemy = gunEnemy);
        Add<EnemySpawnPt>(Obj("KnifeSpawn", t, -8, 5), s => s.enemy = knifeEnemy);
        GameObject boxPt = Obj("BoxSpawnPt", t);
        // Two candidate points, 4 units left and right at y -4, with one box on the map at a time.
        Add<BoxSpawnPt>(boxPt, b => { b.boxOnMapCount = 1; b.randomBoxCfg = randomBoxCfg; b.boxList = new[] { Obj("BoxA", boxPt.transform, 4, -4).transform, Obj("BoxB", boxPt.transform, -4, -4).transform }; });
        Lying(t, key, -6, -2);
        // The door at x 11.5, just inside the right wall, leads to the room and needs no keys.
        Door<MapDoor>(t, "RoomDoor", 11.5f, 0, d => d.cfg = Asset<MapDoorCfg>("ToRoom", c => { c.maps = new[] { room }; c.keys = new ItemCfg[0]; c.direction = Vector3.right; }));
        // The door at the top needs the key and an E press, and leads to the riding map with
        // isCover set.
        MapDoor coverDoor = Door<MapDoor>(t, "CoverDoor", 0, 7.5f, d =>
        {
            d.cfg = Asset<MapDoorCfg>("ToRiding", c => { c.maps = new[] { riding }; c.keys = new ItemCfg[] { key }; c.isCover = true; });
            d.pressEKey = true;
        });
        Add<EButtonNote>(coverDoor.gameObject, n => n.showNoteStream = eNote);
        // The riding map's cutscene holds a door config back to the start map, needing no keys.
        Add<CutSceneManager>(Obj("CutScene", riding.transform), c => c.nextMap = Asset<MapDoorCfg>("ToNext", n => { n.maps = new[] { startMap }; n.keys = new ItemCfg[0]; }));

        MapManager cover = Map("CoverMap");
        Wall(cover.transform, 0, -0.9f, 60, 1, "Ground");
        GameObject sceneryGo = Prefab("Scenery");
        // The scenery template's own position is (0, 2).
        sceneryGo.transform.localPosition = new Vector3(0, 2, 0);
        Add<SpriteRenderer>(sceneryGo);
        CoverScrollObj scenery = Add<CoverScrollObj>(sceneryGo);
        GameObject spawn = Obj("CoverSpawnPt", cover.transform, 12);
        Add<CoverSpawnPt>(spawn, c =>
        {
            c.recyclePos = Obj("Recycle", cover.transform, -14).transform;
            c.prefab = scenery;
            // Three scenery positions at x -8, 0 and 8 and height 2. New ones spawn at x 12, and
            // the recycle point is at x -14.
            c.initPoses = new[] { -8f, 0f, 8f }.Select(x => Obj("Pose", cover.transform, x, 2).transform).ToArray();
            c.speedRatio = 4;
        });

        // the managers, with the player and the main camera
        managers = Prefab("Managers");
        // The player is on the Player layer and tagged "Player". The only rigidbody, created next,
        // is shared by both motion modes.
        GameObject player = Obj("Player", managers.transform, 0, 0, "Player");
        player.tag = "Player";
        Rigidbody2D rb = Body(player);
        Box(player, 0.6f, 0.8f);
        Add<AudioSource>(player);
        // AddWeapon instantiates weapons under the "Gun" child.
        WeaponManager weaponManager = Add<WeaponManager>(player, w => { w.guntrans = Obj("Gun", player.transform).transform; w.gameStatus = gameStatus; w.firePress = firePress; });
        // Each motion mode gets its own shooter, with hands 0.3 units to each side and 0.1 below,
        // and the joystick off. It shares fireAxis and firePress with the rest of the player.
        Shooter Shooter(GameObject motion)
        {
            GameObject go = Obj("Shooter", motion.transform);
            return Add<Shooter>(go, s =>
            {
                s.leftHand = Add<SpriteRenderer>(Obj("LeftHand", go.transform));
                s.rightHand = Add<SpriteRenderer>(Obj("RightHand", go.transform));
                s.leftHandPt = Obj("LeftHandPt", go.transform, -0.3f, -0.1f).transform;
                s.rightHandPt = Obj("RightHandPt", go.transform, 0.3f, -0.1f).transform;
                s.fireAxis = fireAxis;
                s.firePress = firePress;
                s.enableJoystick = false;
            });
        }
        GameObject onFoot = Obj("OnFoot", player.transform);
        // Both motion children start inactive.
        onFoot.SetActive(false);
        PlayerOnFootControl footControl = Add<PlayerOnFootControl>(onFoot, m =>
        {
            m.playerAnim = Add<Animator>(onFoot);
            m.rb = rb;
            m.shooter = Shooter(onFoot);
            m.fireAxis = fireAxis;
            m.guntrans = Obj("GunPos", onFoot.transform).transform;
        });
        GameObject onMobile = Obj("OnMobile", player.transform);
        onMobile.SetActive(false);
        PlayerOnMobileControl mobileControl = Add<PlayerOnMobileControl>(onMobile, m =>
        {
            m.whatIsGround = LayerMask.GetMask("Ground");
            m.playerAnim = Add<Animator>(onMobile);
            m.rb = rb;
            // The ground check is a 0.5 by 0.2 trigger 0.45 units below the player, paired with
            // the Ground layer mask set just above.
            m.boxCollider2D = Box(Obj("GroundCheck", onMobile.transform, 0, -0.45f), 0.5f, 0.2f, true);
            m.shooter = Shooter(onMobile);
            m.maxSpeed = 4;
            m.jumpPower = 500;
            m.guntrans = Obj("GunPos", onMobile.transform).transform;
        });
        GameObject note = Obj("ENote", player.transform, 0, 1);
        GameObject levelUp = Obj("LevelUp", player.transform, 0, 1.5f);
        levelUp.SetActive(false);
        // The level-up display starts inactive, 1.5 units above the player.
        Add<LevelUpTrigger>(player, l => { l.playerLevel = playerLevel; l.anim = Add<Animator>(levelUp); l.levelText = Add<TextMeshPro>(levelUp); });
        Add<PlayerEffectToggle>(player, e => { e.signal = eNote; e.effect = note; });
        Add<PlayerEffectSwitch>(player, e => { e.signal = firePress; e.onObj = Obj("FireOn", player.transform); e.offObj = Obj("FireOff", player.transform); });
        PlayerItem playerItem = Add<PlayerItem>(player, p => { p.getSound = Clip("get"); p.playerMoney = playerMoney; p.getGoldSound = Clip("gold"); p.descItem = descItem; });
        // WeaponManager.Recharge turns this on through PlayerControl.Instance.recharge while a
        // reload runs and off when the clip is refilled.
        GameObject recharge = Obj("Recharge", player.transform, 0, 1.2f);
        recharge.SetActive(false);
        Add<PlayerControl>(player, p =>
        {
            p.gameStatus = gameStatus;
            p.playerConfigValue = playerConfig;
            p.playerHP = playerHP;
            p.playerMaxHP = playerMaxHP;
            p.playerMoney = playerMoney;
            p.playerPos = playerPos;
            p.playerItem = playerItem;
            p.onFootMotion = footControl;
            p.onMobileMotion = mobileControl;
            p.hurtPlayerTextPrefab = hurtText;
            p.weaponManager = weaponManager;
            p.eButton = note;
            p.recharge = recharge;
            p.beHitCameraShake = shake;
            p.effectAnim = Add<Animator>(Obj("Effect", player.transform));
        });
        MainCamera(managers.transform, player);
        // MainManager gets the three map templates, the dictionaries and the shared values. The
        // gun config is its default weapon.
        Add<MainManager>(managers, m =>
        {
            m.dataStoreTemple = Asset<DataStore>("DataStoreTemplate");
            m.playerConfigValue = playerConfig;
            m.director = Add<PlayableDirector>(managers);
            m.mapCoverPrefab = cover;
            m.mapStartPrefab = startMap;
            m.bossMapPrefab = bossMap;
            m.gameStatus = gameStatus;
            m.enemyDic = enemyDic;
            m.itemDic = itemDic;
            m.defaultWeapon = gunCfg;
            m.i18nDic = i18n;
            m.travelBossCount = travelBossCount;
            m.bossHP = bossHP;
            m.showStream = showStream;
            m.startShow = startShow;
        });
    }

    // Shooter keeps the Camera.main it finds when the player changes motion, before the next scene
    // loads, so the main camera travels with the managers; the Game scene started alone has its own
    public static void MainCamera(Transform parent, GameObject player)
    {
        GameObject cam = Obj("Main Camera", parent);
        cam.tag = "MainCamera";
        // z -10 places the camera in front of the z 0 plane where Obj puts everything.
        cam.transform.localPosition = new Vector3(0, 0, -10);
        Add<Camera>(cam);
        // The camera follows whichever player object is passed in: the Managers one here, or the
        // Game scene's own copy.
        Add<BasicCameraFollow>(cam, f => f.followTarget = player);
        Add<PixelDensityCamera>(cam);
    }
}
