/*
 * Each test plays the example program end to end through Play.Run and checks the lines it prints.
 * A script is a string of commands separated by semicolons. Play.Run can also take a home
 * directory, which the save test reuses across two runs, and a first scene. The program steps a
 * fixed 60 frames a second with a fixed random seed, so most assertions pin an exact game-time
 * prefix, and shifting any step by one frame breaks them. The constants are shared openings: Start
 * brings a running level, and KillGunEnemy, PickAll and ToBossMap are routes that other tests
 * extend.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// the game played from the start, each test a run of the example as a user starts it
public class JobTests
{
    /// <summary>
    /// The menu loads at 3.82, start runs at 4.00, the Game scene loads at 4.32 and the state turns
    /// InLevel at 6.32; the script is then at 6.50.
    /// </summary>
    const string Start = "wait 4; start; wait 2.5; ";
    /// <summary>
    /// The script ends at 11.00. The gun enemy is first hit at 9.25 and dies at 9.75, as the tests
    /// below check.
    /// </summary>
    const string KillGunEnemy = "wait 4; start; wait 3; axis Horizontal 1; wait 1; axis Horizontal 0; wait 1; aim 7.6 2.6; hold Fire1; wait 2; release Fire1; ";
    // into the room, then along its rows of items, and out again by the PreDoor
    const string PickAll = Start + "axis Horizontal 1; wait 2.15; axis Horizontal 0; wait 1; axis Horizontal 1; wait 1.3; axis Horizontal 0; axis Vertical 1; wait 0.4; axis Vertical 0; axis Horizontal -1; wait 0.75; axis Horizontal 0; axis Vertical -1; wait 0.4; axis Vertical 0; axis Horizontal 1; wait 0.3; axis Horizontal 0; axis Vertical 1; wait 0.2; axis Vertical 0; axis Horizontal -1; wait 0.6; axis Horizontal 0; ";
    // key, cover door, a ride, the next map's key and cover door: the boss map
    const string ToBossMap = Start + "axis Horizontal -1; wait 1.2; axis Horizontal 0; axis Vertical -1; wait 0.6; axis Vertical 0; axis Horizontal 1; wait 1.2; axis Horizontal 0; axis Vertical 1; wait 2.2; axis Vertical 0; press EButton; wait 3; status; axis Horizontal 1; press Jump; wait 1; axis Horizontal 0; status; wait 7; axis Horizontal -1; wait 1.2; axis Horizontal 0; axis Vertical 1; wait 1; axis Vertical 0; axis Horizontal 1; wait 1.2; axis Horizontal 0; axis Vertical 1; wait 2; axis Vertical 0; press EButton; wait 7; ";

    [Fact]
    public void Boot_LoadsDefaultsThenTheMenuWithThePlayerRiding()
    {
        // Commands given before the menu exists run at 0.00. The '#' comment reaches only to the
        // next semicolon, so fly still arrives and is reported as unknown.
        string o = Play.Run("start; # the menu is not up yet; fly; wait 4; status");
        Assert.Contains("0.00 no start button on screen", o);
        Assert.Contains("0.00 unknown command: fly", o);
        Assert.Contains("0.00 LoadDefault , file not exist", o);
        Assert.Contains("3.50 state PreLoading", o);
        Assert.Contains("3.82 scene Menu loaded", o);
        Assert.Contains("player riding at (0.0, 0.0)", o);
        Assert.Equal(3, Regex.Matches(o, "scenery at").Count);
    }

    [Fact]
    public void CoverRide_SceneryScrollsAndIsRecycledUnderTheRidingPlayer()
    {
        // Between 4.00 and 6.00 the scenery moves 8 units left, 4 units a second. A piece then
        // shows at 11.2 on the right, while the rider stays at the origin.
        string o = Play.Run("wait 4; status; wait 2; status");
        Assert.Contains("4.00   scenery at (7.3, 2.0)", o);
        Assert.Contains("6.00   scenery at (-0.7, 2.0)", o);
        Assert.Contains("6.00   scenery at (11.2, 2.0)", o);
        Assert.Contains("6.00   player riding at (0.0, 0.0)", o);
    }

    [Fact]
    public void StartRun_ResetsThePlayerGivesTheGunAndLoadsTheStartMap()
    {
        // The weapon watch fires at 4.02, one frame after start at 4.00.
        string o = Play.Run("wait 4; start; wait 3; status");
        Assert.Contains("4.00 hp 100", o);
        Assert.Contains("4.00 money 10", o);
        Assert.Contains("4.02 weapon: Gun", o);
        Assert.Contains("4.32 scene Game loaded", o);
        Assert.Contains("enter StartMap(Clone)", o);
        Assert.Contains("6.32 state InLevel", o);
        Assert.Contains("player on foot at (0.0, 0.0) hp 100/100 money 10", o);
    }

    [Fact]
    public void OnFoot_WalksDashesOnceThenCoolsDown()
    {
        // Walking 0.2 s reaches -1.0, so the walking speed is 5 units a second. Each press adds a
        // frame, so the statuses fall at 7.72 and 8.23. The last 31 frames cover only 2.6 units,
        // which is walking speed, so the second Jump gave no dash.
        string o = Play.Run(Start + "wait 0.5; axis Horizontal -1; wait 0.2; status; press Jump; wait 0.5; status; press Jump; wait 0.5; status");
        Assert.Contains("7.20   player on foot at (-1.0, 0.0)", o);
        Assert.Contains("7.72   player on foot at (-5.9, 0.0)", o); // the dash keeps its speed a while
        Assert.Contains("8.23   player on foot at (-8.5, 0.0)", o);
    }

    [Fact]
    public void Shoot_BulletsFlyAtTheIntervalTheClipEmptiesAndReloads()
    {
        string o = Play.Run(Start + "wait 0.5; aim -11 0; hold Fire1; wait 1.6; release Fire1; wait 1; status; axis Horizontal -1; wait 1.2; axis Horizontal 0; wait 22; restart; wait 3; start; wait 3; aim 20 0; hold Fire1; wait 1.6; release Fire1; wait 1");
        // These are the times of the wall hits at x -12.something while shooting left. Six hits
        // make one clip, and the mean of the five gaps gives a fire interval near 0.25 s.
        var walls = Regex.Matches(o, @"([\d.]+) effect ShotWall at \(-12\.\d, ").Select(m => double.Parse(m.Groups[1].Value)).ToList();
        Assert.Equal(6, walls.Count);
        Assert.InRange((walls[5] - walls[0]) / 5, 0.24, 0.26);
        // The reload takes about a second, from 8.28 to 9.27, and the status afterwards shows a
        // full clip of 6.
        Assert.Contains("8.28 recharging: True", o);
        Assert.Contains("9.27 recharging: False", o);
        Assert.Contains("weapon Gun clip 6", o);
        // after a restart the pool holds each bullet once: none is taken back in flight
        Assert.Equal(6, Regex.Matches(o, @"effect ShotWall at \(6\.0, ").Count);
    }

    [Fact]
    public void Knife_PickedUpInTheRoomStrikesAnEnemy()
    {
        // This route enters the room and picks up the Knife, then swings at the gun enemy's spot
        // until it lies dead, each strike doing 10.
        string o = Play.Run(Start + "axis Horizontal 1; wait 2.15; axis Horizontal 0; wait 1; axis Vertical -1; wait 0.75; axis Vertical 0; axis Horizontal 1; wait 0.3; axis Horizontal -1; wait 0.3; axis Horizontal 0; axis Vertical 1; wait 0.75; axis Vertical 0; axis Horizontal -1; wait 0.5; axis Horizontal 0; axis Horizontal -1; axis Vertical 1; wait 0.45; axis Horizontal 0; axis Vertical 0; aim 7.6 2.9; hold Fire1; wait 1; status");
        Assert.Contains("weapon: Knife", o);
        Assert.Contains("hurt text 10 white", o);
        Assert.Contains("enemies: GunEnemy dead", o);
    }

    [Fact]
    public void Enemies_SpawnWanderChaseAndAttackWithGunAndKnife()
    {
        string o = Play.Run(Start + "wait 0.5; status; wait 2; status; axis Horizontal 1; wait 1; axis Horizontal 0; wait 2; axis Horizontal -1; wait 2.2; axis Horizontal 0; wait 4; status");
        // At 7.00 and 9.00 the gun enemy is seen wandering while the player stands still. Later
        // the gun enemy's 8-point shot and the knife enemy's 12-point strike land.
        Assert.Contains("7.00   enemy GunEnemy hp 15 active at (8.5, 3.7)", o);
        Assert.Contains("7.00   enemy KnifeEnemy hp 20 active at (-8.0, 5.0)", o);
        Assert.Contains("9.00   enemy GunEnemy hp 15 active at (9.4, 1.3)", o);
        Assert.Contains("10.20 hurt text 8 white at (5.0, 0.1)", o);
        Assert.Contains("15.35 hurt text 12 white at (-6.0, 0.0)", o);
        Assert.Contains("15.35 hp 85", o);
        Assert.Contains("18.20   enemy KnifeEnemy hp 20 active at (-4.7, 0.8)", o);
    }

    [Fact]
    public void EnemyStunnedToDeath_MovesAgainWhenReusedTwoRunsLater()
    {
        // the room's Stun and Knife; two runs lost to the knife enemy, and the third rents the gun enemy again
        const string Lose = "axis Horizontal -1; wait 2.2; axis Horizontal 0; wait 35; restart; wait 3; start; wait 3; ";
        // The gun enemy dies while stunned, then two runs are lost. The gun enemy rented again is
        // at different spots at 102.50 and 104.50, so it is not left frozen.
        string o = Play.Run(Start + "axis Horizontal 1; wait 2.15; axis Horizontal 0; wait 1; axis Horizontal 1; wait 0.7; axis Horizontal -1; wait 0.7; axis Vertical -1; axis Horizontal 0; wait 0.75; axis Vertical 0; axis Horizontal 1; wait 0.3; axis Horizontal -1; wait 0.3; axis Horizontal 0; axis Vertical 1; wait 0.75; axis Vertical 0; axis Horizontal -1; wait 0.5; axis Horizontal 0; axis Horizontal -1; axis Vertical 1; wait 0.45; axis Horizontal 0; axis Vertical 0; aim 7.6 2.9; hold Fire1; wait 1; release Fire1; wait 1; " + Lose + Lose + "status; wait 2; status");
        Assert.Contains("14.13 enemies: GunEnemy dead", o);
        Assert.Contains("102.50   enemy GunEnemy hp 15 active at (-6.3, 7.1)", o);
        Assert.Contains("104.50   enemy GunEnemy hp 15 active at (-4.1, 7.8)", o);
    }

    [Fact]
    public void EnemyKilled_TakesDamageAndCriticalHitsDiesGivesExpAndDrops()
    {
        // The first hit at 9.25 does 5. The enemy dies at 9.75, giving 6 exp and dropping gold and
        // a Key. The yellow 18 at 10.50 is a critical hit, and the dead enemy stays listed until
        // 10.73.
        string o = Play.Run(KillGunEnemy + "wait 1; status");
        Assert.Contains("9.25 hurt text 5 white at (7.6, 2.6)", o);
        Assert.Contains("9.25 effect ShotEnemy", o);
        Assert.Contains("9.75 exp 6", o);
        Assert.Contains("9.75 enemies: GunEnemy dead, KnifeEnemy active", o);
        Assert.Contains("9.75 on map: gold, Key", o);
        Assert.Contains("10.50 hurt text 18 yellow", o);
        Assert.Contains("10.73 enemies: KnifeEnemy active", o);
    }

    [Fact]
    public void Gold_FliesOutFollowsThePlayerAndRaisesTheMoney()
    {
        // The tour ends at 13.00, and after the added wait the end of input prints quit at 13.10.
        // Money goes from 10 to 15 when the gold reaches the player at 10.48.
        string o = Play.Run(File.ReadAllText(Path.Combine(Play.Root, "example", "tour.txt")) + "\nwait 0.1");
        Assert.Contains("9.75 on map: gold, Key", o);
        Assert.Contains("10.48 money 15", o);
        Assert.Contains("10.48 on map: Key", o);
        Assert.Contains("13.00   player on foot at (5.0, 0.0) hp 97/100 money 15", o);
        Assert.Contains("13.10 quit", o);
    }

    [Fact]
    public void Items_EachTakesEffectOnceThePlayerHasIt()
    {
        // After PickAll the player holds all eleven items and the HUD has shown each one's name
        // and text. An attack on the chasing knife enemy then brings out the on-hit items.
        string o = Play.Run(PickAll + "axis Horizontal -1; wait 1; axis Horizontal 0; wait 2; status; wait 1; status; aim -4.3 2.6; hold Fire1; wait 2");
        foreach (string shown in new[] { "Lucky Charm: More critical hits", "Stick: More damage to healthy enemies", "Stun Gun: Hit enemies cannot move", "Fang: Heal on every hit", "Herb: Heals over time", "Boots: Walk faster", "Heart: Raises max HP", "Key: Opens a locked door", "Bomb: Dead enemies explode", "Net: Hurts enemies nearby", "Rocket: Fires homing rockets" })
        {
            Assert.Matches("HUD: HP [^|]*\\|[^|]*\\| " + shown, o);
        }
        Assert.Contains("items [BigAttack, Stick, Stun, SuckBlood, Cure, Speed, MaxHp, Key, DeadBomb, Net, Rocket]", o);
        Assert.Contains("11.90 max hp 120", o);
        Assert.Contains("effect SpeedUp", o);
        Assert.Contains("16.60   player on foot at (-0.9, 0.0)", o); // 10 units in a second
        Assert.Contains("15.00 heal text 5 white", o);
        Assert.Contains("16.57 hurt text 1 white at (-4.3, 2.6)", o); // the net
        Assert.Contains("16.57 heal text 10 green", o);
        Assert.Contains("16.60   enemy KnifeEnemy hp 19 active at (-4.3, 2.6)", o); // stunned where it chased
        Assert.Contains("17.60   enemy KnifeEnemy hp 19 active at (-4.3, 2.6)", o);
        Assert.Contains("17.90 effect StickHit", o);
        Assert.Contains("18.17 effect Bomb at (-4.3, 2.6)", o); // it exploded when it died
        Assert.Contains("18.13 rocket", o);
    }

    [Fact]
    public void Box_BuysARandomItemThePriceRisesThenTooLittleMoneyFails()
    {
        // The first E, next to the box at (4.0, -4.0), spends 5 of the 10 money and raises the
        // price to 10$. The second E fails, since money stays at 5 and the price at 10$.
        string o = Play.Run(Start + "axis Horizontal 1; wait 0.8; axis Horizontal 0; axis Vertical -1; wait 0.6; axis Vertical 0; status; press EButton; wait 1; status; press EButton; wait 1; status");
        Assert.Contains("7.83 E note: True", o);
        Assert.Contains("box 5$ at (4.0, -4.0)", o);
        Assert.Contains("7.92 money 5", o);
        Assert.Contains("7.92 on map: Rocket, Key", o);
        Assert.Contains("8.92   box 10$ at (4.0, -4.0)", o);
        Assert.Contains("9.93   player on foot at (4.0, -3.0) hp 92/100 money 5", o);
        Assert.Contains("9.93   box 10$ at (4.0, -4.0)", o);
    }

    [Fact]
    public void LevelUp_FromTheExpOfTwoKills()
    {
        // The first kill gives 6 exp and level 1. At level 1 a hit does 6 where the first kill's
        // hits did 5, and the second kill brings exp 12 and level 2.
        string o = Play.Run(KillGunEnemy + "wait 1; axis Horizontal -1; wait 1.5; axis Horizontal 0; aim -7.8 4.8; hold Fire1; wait 3");
        Assert.Contains("9.75 level 1", o);
        Assert.Contains("9.75 level up: Level Up 1", o);
        Assert.Contains("13.97 hurt text 6 white", o); // a level 1 hit
        Assert.Contains("14.73 exp 12", o);
        Assert.Contains("14.73 level up: Level Up 2", o);
    }

    [Fact]
    public void Doors_RoomAndBackThenTheLockedDoorOnlyWithItsKey()
    {
        // The player walks into the room and back out, then presses E at the locked door without
        // its key.
        string o = Play.Run(Start + "axis Horizontal 1; wait 2.2; axis Horizontal -1; wait 2.3; axis Horizontal 0; axis Vertical 1; wait 1.4; axis Vertical 0; press EButton; wait 0.5; status");
        Assert.Contains("enter RoomMap(Clone) (10.50, 0.00, 0.00)", o);
        Assert.Contains("exit RoomMap(Clone) (10.50, 0.00, 0.00)", o);
        Assert.Contains("E note: True", o);
        // Only the text after the last status is checked, which is the status taken after pressing
        // E.
        Assert.Contains("state InLevel", o.Split("status:").Last());
        Assert.DoesNotContain("entermap", o);
    }

    [Fact]
    public void CoverDoor_RidesMovesAndJumpsGoesOnThenMeetsTheBoss()
    {
        // The statuses at 14.72 and 15.73 are one second plus the Jump press's frame apart: the
        // rider moved 4 units right and jumped 5 up.
        string o = Play.Run(ToBossMap + "status");
        Assert.Contains("11.72 state PreLoading", o);
        Assert.Contains("12.03 enter RidingMap(Clone)", o);
        Assert.Contains("14.72   player riding at (-0.0, 7.6)", o);
        Assert.Contains("15.73   player riding at (4.0, 12.6)", o); // moved and jumped
        Assert.Contains("17.35 enter StartMap(Clone)", o);
        Assert.Contains("24.77 items: Key", o);
        Assert.Contains("28.47 enter BossMap(Clone)", o);
        Assert.Contains("35.15   enemy Boss hp 20 active at (4.1, 20.2)", o);
    }

    [Fact]
    public void Boss_IntroTwoAttacksHPDeathAndTheEnd()
    {
        // The boss is shot at its post, its attacks are waited out, and then the player aims where
        // the charge left it to finish it. The Pause at 28.47 is the intro; after its death the
        // state pauses again before the End scene at 64.00.
        string o = Play.Run(ToBossMap + "aim 4.1 20.2; hold Fire1; wait 0.8; release Fire1; wait 19.5; status; aim 4.1 17.2; hold Fire1; wait 1; release Fire1; wait 10; status");
        Assert.Contains("28.47 state Pause", o);
        Assert.Contains("35.05 boss hp 20", o);
        Assert.Contains("35.48 boss hp 15", o);
        Assert.Contains("36.37 hurt text 8 white", o); // its bullets
        Assert.Contains("55.27 hurt text 8 white", o); // its ring after the charge
        Assert.Contains("55.45   enemy Boss hp 5 active at (4.1, 17.2)", o); // it charged
        Assert.Contains("55.55 effect BigBoom", o);
        Assert.Contains("56.53 state Pause", o);
        Assert.Contains("63.98 level 1", o);
        Assert.Contains("64.00 scene End loaded", o);
    }

    [Fact]
    public void Death_ShowsTheLosePanelAndRestartGoesBackToTheMenu()
    {
        // The player dies at 27.80 and restarts at 30.20. Restart is tried again on the menu at
        // 33.20, where there is no lose button, and then start resets hp, money, level and exp.
        string o = Play.Run(Start + "wait 0.5; axis Horizontal -1; wait 1.2; axis Horizontal 0; wait 22; restart; wait 3; restart; start; wait 4; status");
        Assert.Contains("27.80 state EndLose", o);
        Assert.Contains("27.80 PlayerDie", o);
        Assert.Contains("27.80 weapon: none", o);
        Assert.Contains("27.80 lose panel: shown", o);
        Assert.Contains("30.20 state Restart", o);
        Assert.Contains("30.52 scene Menu loaded", o);
        Assert.Contains("33.20 no restart button on screen", o);
        Assert.Contains("33.20 hp 100", o);
        Assert.Contains("player on foot at (-6.0, 0.0) hp 100/100 money 10 level 0 exp 0", o);
    }

    [Fact]
    public void GameSceneAlone_StartsItselfAndRestartsInPlace()
    {
        // Started straight in the Game scene, the run has no menu. Restart re-enters StartMap one
        // frame later in the same scene, with the gun enemy back at (8.0, 5.0).
        string o = Play.Run("wait 1; axis Horizontal -1; wait 1.2; axis Horizontal 0; wait 21; restart; wait 1; status", scene: "Game");
        Assert.Contains("0.00 scene Game loaded", o);
        Assert.Contains("0.02 hp 100", o);
        Assert.Contains("0.30 state InLevel", o);
        Assert.Contains("21.80 state EndLose", o);
        Assert.Contains("23.20 state Restart", o);
        Assert.Contains("23.22 enter StartMap(Clone)", o);
        Assert.Contains("24.20   player on foot at (0.0, 0.0) hp 100/100", o);
        Assert.Contains("24.20   enemy GunEnemy hp 15 active at (8.0, 5.0)", o);
        Assert.DoesNotContain("scene Menu", o);
    }

    [Fact]
    public void Progress_IsSavedEncryptedOnQuitAndLoadedNextTime()
    {
        // A fresh home directory holds the save file, and the second run reuses it.
        string home = Directory.CreateTempSubdirectory().FullName;
        string first = Play.Run(KillGunEnemy + "quit", home);
        Assert.Contains("11.00 Saving DataStore to", first);
        string saved = File.ReadAllText(Path.Combine(home, ".config/unity3d/DefaultCompany/Game/DataStore_0"));
        // The file does not contain the plain JSON key, but EncryptDecrypt applied to its text
        // gives back JSON with level 1.
        Assert.DoesNotContain("level", saved);
        Assert.Contains("\"level\":1", EncryptorDecryptor.EncryptDecrypt(saved));
        string next = Play.Run("wait 0.1", home);
        Assert.Contains("0.00 LoadFromJSON", next);
        Assert.Contains("0.00 level 1", next);
        Assert.Contains("0.00 exp 6", next);
    }

    [Fact]
    public void Cameras_FollowSnappedToPixelsAndSwitchToShakeOnAShot()
    {
        // The shot at 7.00 switches to the shake camera by 7.03 and back by 7.22. The size 8.4375
        // is 540/64, and -4.48438 is -287/64 rounded.
        string o = Play.Run(Start + "wait 0.5; aim -11 0; hold Fire1; wait 0.1; release Fire1; axis Horizontal -1; wait 1; axis Horizontal 0; status; wait 0.5; status");
        Assert.Contains("7.03 shake camera: True", o);
        Assert.Contains("7.22 shake camera: False", o);
        Assert.Contains("8.10   camera at -2.79688, 0.00000 size 8.4375", o); // 1/64 units
        Assert.Contains("8.60   camera at -4.48438, 0.00000 size 8.4375", o);
    }
}
