/*
 * Checks the menu, the result screen and saved data across restarts. A restart is a new
 * TestGame.start call on the same prefs folder, so whatever one start writes is read back by the
 * next. Ending a run or stepping onto stairs is what writes or clears the saved run.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu, the character panel, the player menu, the result and the saved data, across
/// starts of the scene that share one save folder.
/// </summary>
public class MenuSaveTests
{
    [Fact]
    public void UnlockedCharacterIsPickedAndALockedOneRefused()
    {
        var prefs = TestGame.newPrefs();
        TestGame.start(prefs);
        PlayerMgr.Instance.unlockChar(1);
        // The unlock is saved before the restart so that the next start can read it.
        SaveMgr.Instance.saveIAPdata();

        var scene = TestGame.start(prefs);
        scene.click("crntChar");
        // Character 2 was never unlocked, so it is refused.
        scene.click("char2");
        Assert.Equal("使用できません。", scene.text("alert"));
        scene.click("char1");
        Assert.StartsWith("剣士", scene.text("charSel.text"));
        scene.click("charOk");
        Assert.Equal("charIcon1", scene.sprite("crntChar"));
        Assert.False(scene.shown("charSelBg"));

        scene.click("dngn0");
        // Character 1 starts with 37 HP and attack 6, where the default character has 33 and 4.
        Assert.Equal("37/37", scene.text("hp"));
        Assert.Equal("6", scene.text("atk"));
        Assert.Equal("char1", scene.sprite("charImg.img"));

        // A run continued with character 1: the panel starts from it, and character 0 can be picked.
        TestGame.clearFloor();
        TestGame.setTile(3, GroundType.stair);
        // Stepping on the stairs saves the run with character 1, which the restart below
        // continues.
        scene.click("tile3");
        scene = TestGame.start(prefs);
        scene.click("continueYes");
        scene.click("menuBtn");
        scene.click("giveUp");
        scene.click("resultBack");
        scene.click("crntChar");
        scene.click("charOk");
        // After giving up the continued run, the panel still starts from character 1, so OK alone
        // keeps that icon.
        Assert.Equal("charIcon1", scene.sprite("crntChar"));
        scene.click("crntChar");
        scene.click("char0");
        Assert.StartsWith("旅人", scene.text("charSel.text"));
    }

    [Fact]
    public void LockedDungeonIsRefused()
    {
        var scene = TestGame.start();
        Assert.Equal("???", scene.text("dngn1.label"));
        // A locked dungeon is refused, and the menu stays without loading any tiles.
        scene.click("dngn1");
        Assert.Equal("まだ解放されていません", scene.text("alert"));
        Assert.True(scene.shown("mainMenu"));
        Assert.False(scene.shown("dngnTiles"));
    }

    [Fact]
    public void GivingUpShowsTheResultAndLeadsBackToTheMenu()
    {
        var scene = TestGame.startDngn();
        TestGame.give(TestGame.item("bread"));
        scene.click("menuBtn");
        scene.click("closeMenu");
        Assert.False(scene.shown("playerMenu"));
        // 30 experience brings Lv 3, as the saved-run test shows, so the next run proves that the
        // level is reset.
        PlayerMgr.Instance.addExp(30);
        scene.click("menuBtn");
        scene.click("giveUp");
        Assert.True(scene.shown("result"));
        // The result lists the dungeon and floor followed by counts of turns, enemies, strong
        // enemies and bosses, all 0 here.
        Assert.Equal("草原 1F\nターン 0\n敵 0\n強敵 0\nボス 0", scene.text("resultText"));
        Assert.Contains("冒険を諦め退却した", scene.text("log"));

        scene.click("resultBack");
        Assert.True(scene.shown("mainMenu"));
        Assert.False(scene.shown("dngnTiles"));
        // Going back to the menu after giving up empties the inventory.
        Assert.Empty(PlayerMgr.Instance.itemList);
        // The next run starts at Lv 1 with full HP, not the last run's Lv 3 maximum.
        scene.click("dngn0");
        Assert.Equal("33/33", scene.text("hp"));
    }

    [Fact]
    public void ClearedDungeonUnlocksTheNextForGood()
    {
        var prefs = TestGame.newPrefs();
        var scene = TestGame.startDngn(prefs);
        TestGame.clearFloor();
        TestGame.setTile(4, GroundType.portal);
        // Stepping on the portal ends the dungeon with a result and unlocks dungeon 1.
        scene.click("tile4");
        scene.click("resultBack");
        Assert.Equal("森", scene.text("dngn1.label"));
        scene.click("dngn1");
        Assert.Equal("森 1F", scene.text("floorMsg"));

        scene = TestGame.start(prefs);
        Assert.Equal("森", scene.text("dngn1.label"));
        // After a restart the unlock remains, and the cleared run leaves no saved run to continue.
        Assert.False(scene.shown("continuePnl"));
    }

    [Fact]
    public void SavedRunContinuesWithLevelHpItemsAndEquipment()
    {
        var prefs = TestGame.newPrefs();
        var scene = TestGame.startDngn(prefs);
        TestGame.clearFloor();
        var player = PlayerMgr.Instance;
        player.addExp(30);
        player.chp = 20;
        TestGame.give(TestGame.item("potion"), 0);
        TestGame.give(TestGame.eqp("Weapon1", ModType.Hit), 1);
        TestGame.give(TestGame.eqp("Shield2"), 2);
        var pouch = (CntnAttr)TestGame.give(TestGame.item("pouch"), 3);
        // The outer pouch gets bread in slot 2 and then a pouch holding a bomb in slot 0. Its list
        // is in the order added, so after reloading, the inner pouch is at index 1.
        pouch.addItemToCntn(TestGame.item("bread"), 2);
        var inner = (CntnAttr)TestGame.item("pouch");
        inner.addItemToCntn(TestGame.item("bomb"));
        pouch.addItemToCntn(inner, 0);
        scene.click("inv1");
        // Both items are equipped before the stairs save the run, so the restored attack and
        // defence include them.
        scene.click("inv2");
        TestGame.setTile(3, GroundType.stair);
        scene.click("tile3");

        scene = TestGame.start(prefs);
        Assert.True(scene.shown("continuePnl"));
        scene.click("continueYes");
        Assert.False(scene.shown("mainMenu"));
        Assert.Equal("2F", scene.text("floor"));
        Assert.Equal("Lv 3", scene.text("lv"));
        // At Lv 3 the maximum HP is 39, and the current 20 is restored as it was.
        Assert.Equal("20/39", scene.text("hp"));
        Assert.Equal("10", scene.text("atk"));
        Assert.Equal("8", scene.text("def"));
        Assert.Equal("回復薬", scene.text("inv0.name"));
        Assert.True(scene.shown("inv1.eqped"));
        Assert.Equal(new[] { ModType.Hit }, PlayerMgr.Instance.itemList[1].modList);
        scene.click("inv3");
        Assert.Equal("パン", scene.text("cntn2.name"));
        var saved = (CntnAttr)((CntnAttr)PlayerMgr.Instance.itemList[3]).itemList[1];
        Assert.Equal("爆弾", saved.itemList[0].itemName);
    }

    [Fact]
    public void DecliningTheSavedRunDeletesIt()
    {
        var prefs = TestGame.newPrefs();
        var scene = TestGame.startDngn(prefs);
        TestGame.clearFloor();
        TestGame.setTile(3, GroundType.stair);
        scene.click("tile3");

        scene = TestGame.start(prefs);
        // Declining removes the saved run, so it is not offered again at the next start and its
        // ContinueData key is gone.
        scene.click("continueNo");
        Assert.False(scene.shown("continuePnl"));
        Assert.True(scene.shown("mainMenu"));

        scene = TestGame.start(prefs);
        Assert.False(scene.shown("continuePnl"));
        Assert.False(PlayerPrefs.HasKey("ContinueData"));
    }
}
