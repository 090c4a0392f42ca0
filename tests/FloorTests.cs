/*
 * Drives dungeon 0 through the test scene. A test starts it, usually empties the floor with
 * TestGame.clearFloor and places ground, grass, enemies or items on chosen tiles. It then clicks,
 * holds or runs frames and reads the shown texts, sprites and manager state. The floor is 49 tiles
 * in rows of seven, so tile i sits directly above tile i + 7. Expected log and alert strings are
 * the game's Japanese text and must match it exactly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a floor through the scene: tiles, turns, enemies, stairs, doors and bosses.
/// </summary>
public class FloorTests
{
    [Fact]
    public void StartingDungeon0ShowsItsFirstFloor()
    {
        var scene = TestGame.startDngn();
        var tiles = DngnMgr.Instance.tileAttrs;
        Assert.Equal(49, tiles.Count);
        Assert.Single(tiles, x => x.HasStair);
        Assert.Equal("1F", scene.text("floor"));
        Assert.Equal("33/33", scene.text("hp"));
        Assert.False(scene.shown("mainMenu"));
        int grassTile = tiles.FindIndex(x => x.HasGrass);
        // The grass sprite is named after the tile's grass level, so level 2 shows as grass2.
        Assert.Equal("grass" + tiles[grassTile].grs, scene.sprite("tile" + grassTile + ".grass"));
        Assert.Equal("water", scene.sprite("tile" + tiles.FindIndex(x => !x.HasGround) + ".gnd"));
    }

    [Fact]
    public void CuttingGrassCountsAndShowsTheComboFromFiveTiles()
    {
        var scene = TestGame.startDngn();
        TestGame.clearFloor();
        // Tiles 0 to 4 make a five-tile patch in the top row, tile 7 below tile 0 has level 2, and
        // tiles 42 to 45 make a four-tile patch in the bottom row.
        for (int i = 0; i < 5; i++) TestGame.setTile(i, grs: 1);
        TestGame.setTile(7, grs: 2);
        for (int i = 42; i < 46; i++) TestGame.setTile(i, grs: 1);

        // One click on tile 2 cuts the whole level-1 patch of five, counts as one turn and shows
        // the combo; the level-2 tile beside it keeps its grass.
        scene.click("tile2");
        Assert.Equal("5 Combo!", scene.text("combo"));
        Assert.Equal("5<sprite=73>", scene.text("grass"));
        Assert.True(scene.shown("tile7.grass"));
        Assert.False(scene.shown("tile0.grass"));
        Assert.Equal("1<sprite=5>", scene.text("turn"));

        scene.frames(1f);
        // The four-tile patch adds 4 to the count, 5 + 4 = 9, but shows no combo, since that needs
        // five tiles.
        scene.click("tile43");
        Assert.False(scene.shown("combo"));
        Assert.Equal("9<sprite=73>", scene.text("grass"));
    }

    [Fact]
    public void UncoveringAnEnemyFiresItsStartSkillButGrowsNoGrassOnWater()
    {
        var scene = TestGame.startDngn();
        TestGame.clearFloor();
        TestGame.setTile(24, enm: TestGame.enemy("enm3"), grs: 1);
        TestGame.setTile(17, GroundType.water);
        TestGame.setTile(8, enm: TestGame.enemy("enm0"), grs: 1);

        scene.click("tile24");
        // Uncovering enm3 at 24 grows grass on its neighbours 23, 25 and 31, but not on 17, which
        // is water.
        Assert.Equal(new[] { true, true, true, false }, new[] { 23, 25, 31, 17 }.Select(x => scene.shown("tile" + x + ".grass")));
        scene.click("tile8");
        // enm0 uncovered at 8 leaves its neighbours 1, 7, 9 and 15 without grass.
        Assert.DoesNotContain(new[] { 1, 7, 9, 15 }, x => scene.shown("tile" + x + ".grass"));
    }

    [Fact]
    public void AttackHitsAndTheEnemyStrikesBack()
    {
        var scene = TestGame.startDngn();
        TestGame.clearFloor();
        var enm = TestGame.setTile(10, enm: TestGame.enemy("enm3")).getEnemy();

        scene.click("tile10");
        // attack 4 less defence 1; the counterattack 5 less defence 2
        Assert.Equal(enm.mhp - 3, enm.chp);
        Assert.Equal("3", scene.text("tile10.popup"));
        Assert.Equal("30/33", scene.text("hp"));
        Assert.Contains("草の番人に3ダメージを与えた", scene.text("log"));
        Assert.Contains("草の番人から3ダメージを受けた", scene.text("log"));

        // With hit 0 the attack misses, so the enemy keeps the hp it had after the first blow.
        PlayerMgr.Instance.hit = 0f;
        scene.click("tile10");
        Assert.Equal("Miss", scene.text("tile10.popup"));
        Assert.Contains("攻撃が外れた", scene.text("log"));
        Assert.Equal(enm.mhp - 3, enm.chp);
    }

    [Fact]
    public void KillGivesExpAndLevelsUp()
    {
        var scene = TestGame.startDngn();
        TestGame.clearFloor();
        // chp 1 makes one hit kill, and the 10 experience is enough to reach level 2.
        TestGame.setTile(10, enm: TestGame.enemy("enm2")).getEnemy().chp = 1;

        scene.click("tile10");
        Assert.False(DngnMgr.Instance.tileAttrs[10].EnemyIsAlive);
        Assert.Contains("大ネズミを倒した\n10経験値を入手した", scene.text("log"));
        Assert.Equal("Lv 2", scene.text("lv"));
        Assert.Equal("Level up", scene.text("alert"));
        Assert.Equal(1, DngnMgr.Instance.enemyTotal);
        Assert.False(scene.shown("tile10.enemy"));
    }

    [Fact]
    public void AggressiveEnemyAttacksOnItsTurn()
    {
        var scene = TestGame.startDngn();
        TestGame.clearFloor();
        var enm = TestGame.enemy("enm1");
        // With cWaitTime 2 the first wait shows the red warning and the second brings the attack:
        // 33 - 2 = 31.
        enm.cWaitTime = 2;
        TestGame.setTile(20, enm: enm);
        Assert.Equal("", scene.text("tile20.wait"));

        scene.click("waitBtn");
        Assert.Equal("<#f00>!!", scene.text("tile20.wait"));
        Assert.Equal("33/33", scene.text("hp"));
        scene.click("waitBtn");
        Assert.Equal("31/33", scene.text("hp"));
        Assert.True(scene.shown("tile20.attack"));
        Assert.Contains("野ネズミから2ダメージを受けた", scene.text("log"));
    }

    [Fact]
    public void PickingUpTakesATurnUntilTheInventoryIsFull()
    {
        var scene = TestGame.startDngn();
        TestGame.clearFloor();
        TestGame.setTile(5, obj: TestGame.item("potion"));

        scene.click("tile5");
        Assert.Equal("回復薬", scene.text("inv0.name"));
        Assert.False(scene.shown("tile5.item"));
        Assert.Contains("回復薬を拾った", scene.text("log"));
        Assert.Equal("1<sprite=5>", scene.text("turn"));

        // Slot 0 holds the potion, so invNum - 1 more items fill the bag; the bomb then stays on
        // its tile and the turn counter stays at 1.
        for (int i = 1; i < GameScene.invNum; i++) TestGame.give(TestGame.item("bread"));
        TestGame.setTile(6, obj: TestGame.item("bomb"));
        scene.click("tile6");
        Assert.Equal("Full Inventory", scene.text("alert"));
        Assert.True(DngnMgr.Instance.tileAttrs[6].HasObj);
        Assert.Equal("1<sprite=5>", scene.text("turn"));
    }

    [Fact]
    public void StairLeadsToFloor2AndSavesTheRun()
    {
        var scene = TestGame.startDngn();
        TestGame.clearFloor();
        TestGame.setTile(3, GroundType.stair);

        scene.click("tile3");
        Assert.Equal(2, DngnMgr.Instance.crntFloorNum);
        Assert.Equal("2F", scene.text("floor"));
        Assert.Equal("草原 2F", scene.text("floorMsg"));
        Assert.Equal("Mid Boss Warning!!", scene.text("alert"));
        // Going down a floor writes the ContinueData key.
        Assert.True(PlayerPrefs.HasKey("ContinueData"));

        // Seed 5 puts a door on the forest's 3F at the stair's tile: the player stays on 3F.
        scene = TestGame.start();
        DngnMgr.Instance.dngnUnlockFlgs[1] = 1;
        scene.click("dngn1");
        DngnMgr.Instance.crntFloorNum = 2;
        TestGame.clearFloor();
        TestGame.setTile(3, GroundType.stair);
        // The seed is set right before the click so that the random draws of the floor change are
        // the same on each run.
        UnityEngine.Random.InitState(5);
        scene.click("tile3");
        Assert.True(DngnMgr.Instance.tileAttrs[3].HasDoor);
        Assert.Equal("3F", scene.text("floor"));
    }

    [Fact]
    public void DoorOpensASideRoom()
    {
        var scene = TestGame.startDngn();
        TestGame.clearFloor();
        TestGame.setTile(3, GroundType.door);

        scene.click("tile3");
        Assert.Equal("1F - 1", scene.text("floor"));
        Assert.Equal("草原 1F<#2bd> - Side1", scene.text("floorMsg"));
        // In the side room the first row, tiles 0 to 6, has no ground.
        Assert.All(Enumerable.Range(0, 7), x => Assert.False(DngnMgr.Instance.tileAttrs[x].HasGround));
    }

    [Fact]
    public void HoldingWaitPassesATurnEachInterval()
    {
        var scene = TestGame.startDngn();
        TestGame.clearFloor();

        // Holding for 2.6 seconds passes 6 turns, and hunger falls from 50 to 49 over them.
        scene.hold("waitBtn", 2.6f);
        Assert.Equal("6<sprite=5>", scene.text("turn"));
        Assert.Equal("49/50", scene.text("hunger"));
        Assert.EndsWith("6ターン待機した。", scene.text("log"));
        // The waits are reported as one log line with their count, not one line per turn.
        Assert.Single(scene.text("log").Split('\n'), x => x.Contains("待機"));
    }

    [Fact]
    public void MidBossLeavesAStairAndBossAPortalToTheResult()
    {
        var scene = TestGame.startDngn();
        TestGame.clearFloor();
        TestGame.setTile(10, enm: TestGame.enemy("enm3", EnemyType.MidBoss)).getEnemy().chp = 1;
        TestGame.setTile(12, enm: TestGame.enemy("enm4", EnemyType.Boss)).getEnemy().chp = 1;

        scene.click("tile10");
        // Killing the mid boss turns its tile into a stair; killing the boss turns its tile into a
        // portal.
        Assert.Equal("stair", scene.sprite("tile10.gnd"));
        scene.click("tile12");
        Assert.Equal("portal", scene.sprite("tile12.gnd"));
        Assert.Equal(1, DngnMgr.Instance.eliteTotal);
        Assert.Equal(1, DngnMgr.Instance.bossTotal);
        // The result shows only once the portal is clicked, which also unlocks dungeon 1.
        Assert.False(scene.shown("result"));

        scene.click("tile12");
        Assert.True(DngnMgr.Instance.dngnIsUnlocked(1));
        Assert.Equal("森が解放されました", scene.text("alert"));
        Assert.True(scene.shown("result"));
        Assert.Contains("ボス 1", scene.text("resultText"));
    }

    [Fact]
    public void DyingShowsTheResult()
    {
        var scene = TestGame.startDngn();
        TestGame.clearFloor();
        TestGame.setTile(10, enm: TestGame.enemy("enm3"));
        var second = TestGame.setTile(11, enm: TestGame.enemy("enm4")).getEnemy();
        // With 2 hp the counterattack of 3 is already fatal; cWaitTime 0 makes the second enemy
        // act in the same turn as well, and the death line must still appear only once.
        second.cWaitTime = 0;
        PlayerMgr.Instance.chp = 2;

        scene.click("tile10");
        Assert.Equal("0/33", scene.text("hp"));
        Assert.True(scene.shown("result"));
        Assert.Single(scene.text("log").Split("力尽きた").Skip(1));
        Assert.Contains("草原 1F", scene.text("resultText"));
        // The UI background's red channel takes the value of the dying colour's red channel.
        Assert.Equal(dyingColour(), ViewMgr.Instance.uiBgImg.color.r);
    }

    static float dyingColour() { return ViewMgr.Instance.dyingUICol.r; }
}
