/*
 * Checks the inventory by driving the built scene the way a player would. Each test starts dungeon
 * 0 through TestGame, places items in numbered slots and sets up tiles, then clicks or drags scene
 * objects by name. It asserts both the shown text and the state of the PlayerMgr and DngnMgr
 * singletons. startDngn must run first, because give, clearFloor and setTile all reach into the
 * instances that the scene creates.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The inventory through the scene: using, equipping, dragging, throwing and containers.
/// </summary>
public class InventoryTests
{
    [Fact]
    public void ConsumablesHealFeedAndScan()
    {
        var scene = TestGame.startDngn();
        // Clearing the floor first leaves tile 8 holding only the bomb placed below, so the search
        // scroll has exactly one item to reveal.
        TestGame.clearFloor();
        var player = PlayerMgr.Instance;
        player.chp = 10;
        player.cHunger = 10;
        TestGame.give(TestGame.item("potion"), 0);
        TestGame.give(TestGame.item("bread"), 1);
        TestGame.give(TestGame.item("searchScroll"), 2);
        TestGame.setTile(8, obj: TestGame.item("bomb"), grs: 1);
        Assert.False(scene.shown("tile8.item"));

        // The potion heals 15, taking HP from 10 to 25 of 33, and the popup shows the same amount
        // in green.
        scene.click("inv0");
        Assert.Equal("25/33", scene.text("hp"));
        Assert.Equal("<#4f0>15", scene.text("playerPopup"));
        // Bread restores 30 hunger, taking it from 10 to 40.
        scene.click("inv1");
        Assert.Equal("40/50", scene.text("hunger"));
        scene.click("inv2");
        Assert.True(scene.shown("tile8.item"));
        // All three consumables are used up, so the list is empty and slot 0 shows no name.
        Assert.Empty(player.itemList);
        Assert.Equal("", scene.text("inv0.name"));
    }

    [Fact]
    public void ForgeNeedsAnEquippedWeapon()
    {
        var scene = TestGame.startDngn();
        var stone = TestGame.give(TestGame.item("whetstone"), 0);
        var weapon = TestGame.give(TestGame.eqp("Weapon1"), 1);

        // With no weapon equipped, the whetstone is refused and kept.
        scene.click("inv0");
        Assert.Equal("武器を装備していません", scene.text("alert"));
        Assert.Contains(stone, PlayerMgr.Instance.itemList);

        scene.click("inv1");
        // A Weapon1 equipped at this level gives attack 8, as the next test shows, so one forge
        // takes it to 9.
        scene.click("inv0");
        Assert.Equal("武器を強化しました", scene.text("alert"));
        Assert.Equal(1, weapon.forgeNum);
        Assert.Equal("9", scene.text("atk"));
        Assert.DoesNotContain(stone, PlayerMgr.Instance.itemList);
    }

    [Fact]
    public void EquipTakeOffAndACursedOneStays()
    {
        var scene = TestGame.startDngn();
        TestGame.give(TestGame.eqp("Weapon1"), 0);
        TestGame.give(TestGame.eqp("Shield0"), 1);
        var cursed = TestGame.eqp("Weapon0");
        cursed.IsCursed = true;
        TestGame.give(cursed, 2);

        scene.click("inv0");
        Assert.Equal("ショートソードを装備した 4 <#4f4>-> 8", scene.text("alert"));
        Assert.Equal("8", scene.text("atk"));
        Assert.True(scene.shown("inv0.eqped"));
        scene.click("inv1");
        Assert.Equal("4", scene.text("def"));
        scene.click("inv0");
        Assert.Equal("ショートソードを外した", scene.text("alert"));
        Assert.Equal("4", scene.text("atk"));
        Assert.False(scene.shown("inv0.eqped"));

        // Equipping the cursed dagger replaces the short sword, and the curse is announced on
        // equip.
        scene.click("inv2");
        Assert.Equal("ダガーは呪われていた!", scene.text("alert"));
        scene.click("inv0");
        Assert.Equal("呪いで装備を変更できない", scene.text("alert"));
        // Clicking the cursed item itself does not take it off either, so it stays equipped and
        // attack stays at the dagger's 6.
        scene.click("inv2");
        Assert.True(cursed.IsEquiped);
        Assert.Equal("6", scene.text("atk"));
    }

    [Fact]
    public void CursedConsumableIsRefused()
    {
        var scene = TestGame.startDngn();
        PlayerMgr.Instance.chp = 10;
        var potion = TestGame.give(TestGame.item("potion"), 0);
        potion.IsCursed = true;

        // The cursed potion is refused before it has any effect, so HP stays at 10 and the potion
        // stays in the list.
        scene.click("inv0");
        Assert.Equal("呪いで使えない", scene.text("alert"));
        Assert.Equal("10/33", scene.text("hp"));
        Assert.Contains(potion, PlayerMgr.Instance.itemList);
    }

    [Fact]
    public void DragMovesToAnEmptySlotAndSwaps()
    {
        var scene = TestGame.startDngn();
        var bread = TestGame.give(TestGame.item("bread"), 0);
        var potion = TestGame.give(TestGame.item("potion"), 1);

        // Dropping on an empty slot moves the item and leaves its old slot blank.
        scene.drag("inv0", "inv3");
        Assert.Equal(3, bread.getInvSlot());
        Assert.Equal("パン", scene.text("inv3.name"));
        Assert.Equal("", scene.text("inv0.name"));
        // Dropping on an occupied slot swaps the two items, so the potion goes to slot 3.
        scene.drag("inv3", "inv1");
        Assert.Equal(1, bread.getInvSlot());
        Assert.Equal(3, potion.getInvSlot());
        Assert.Equal("回復薬", scene.text("inv3.name"));
        Assert.False(scene.shown("dragImg"));
    }

    [Fact]
    public void ThrowingBombSeedAndEquipmentAndPlacingItems()
    {
        var scene = TestGame.startDngn();
        TestGame.clearFloor();
        var enemies = new[] { 3, 11, 17, 12 }.Select(x => TestGame.setTile(x, enm: TestGame.enemy("enm3")).getEnemy()).ToList();
        var player = PlayerMgr.Instance;
        TestGame.give(TestGame.item("bomb"), 0);
        TestGame.give(TestGame.item("grassSeed"), 1);
        TestGame.give(TestGame.eqp("Weapon0"), 2);
        TestGame.give(TestGame.item("bread"), 3);
        var potion = TestGame.give(TestGame.item("potion"), 4);

        scene.drag("inv0", "tile10");
        // a cross around tile 10: tiles 3, 17 and 11, not 12
        Assert.Equal(new[] { 13, 13, 13, 18 }, enemies.Select(x => x.chp));
        scene.drag("inv1", "tile30");
        Assert.True(scene.shown("tile30.grass"));
        // A thrown equipment item hits only the target tile, so 18 minus 12 leaves 6.
        scene.drag("inv2", "tile12");
        // ranged attack 10 + attack 2
        Assert.Equal(6, enemies[3].chp);
        scene.drag("inv3", "tile40");
        Assert.True(scene.shown("tile40.item"));
        // Tile 40 already holds the bread, so the potion cannot be placed there and stays in slot
        // 4.
        scene.drag("inv4", "tile40");

        Assert.Equal(new[] { potion }, player.itemList);
        Assert.Equal("回復薬", scene.text("inv4.name"));
        Assert.Equal("", scene.text("inv0.name"));
    }

    [Fact]
    public void ContainerTakesItemsGivesThemBackAndRefusesWhenFull()
    {
        var scene = TestGame.startDngn();
        TestGame.clearFloor();
        var player = PlayerMgr.Instance;
        player.chp = 10;
        var pouch = (CntnAttr)TestGame.give(TestGame.item("pouch"), 0);
        var bread = TestGame.give(TestGame.item("bread"), 1);
        var potion = TestGame.give(TestGame.item("potion"), 2);
        var bomb = TestGame.give(TestGame.item("bomb"), 3);
        var seed = TestGame.give(TestGame.item("grassSeed"), 4);

        scene.click("inv0");
        // The pouch opens with three container slots, so cntn2 is shown and cntn3 is not.
        Assert.True(scene.shown("cntn2"));
        Assert.False(scene.shown("cntn3"));
        scene.drag("inv1", "cntn1");
        scene.drag("inv2", "cntn0");
        // The pouch's list keeps the order the items were added in, not their slot order, so bread
        // comes first even though the potion sits in slot 0.
        Assert.Equal(new[] { bread, potion }, pouch.itemList);
        Assert.Equal("", scene.text("inv1.name"));
        Assert.Equal("パン", scene.text("cntn1.name"));

        // Dragging within the container swaps the two slots, as it does in the inventory.
        scene.drag("cntn0", "cntn1");
        Assert.Equal(0, bread.getInvSlot());
        Assert.Equal(1, potion.getInvSlot());
        // Clicking an item inside the container uses it, healing 10 to 25, and removes it from the
        // pouch.
        scene.click("cntn1");
        Assert.Equal("25/33", scene.text("hp"));
        Assert.Equal(new[] { bread }, pouch.itemList);

        // Dragging out to an inventory slot moves the item back into the player's inventory.
        scene.drag("cntn0", "inv6");
        Assert.Equal(InvType.inv, bread.invType);
        Assert.Equal("パン", scene.text("inv6.name"));
        Assert.Empty(pouch.itemList);

        // Dropping onto the slot that holds the pouch stores the item in the pouch instead of
        // swapping, which fills its three places.
        scene.drag("inv6", "inv0");
        scene.drag("inv3", "inv0");
        scene.drag("inv4", "cntn2");
        Assert.Equal(new[] { bread, bomb, seed }, pouch.itemList);
        var potion2 = TestGame.give(TestGame.item("potion"), 5);
        // The pouch is full, so the potion is refused and stays with the player.
        scene.drag("inv5", "inv0");
        Assert.Equal(3, pouch.itemList.Count);
        Assert.Equal(new ItemAttr[] { pouch, potion2 }, player.itemList);

        scene.click("inv0");
        // Placing the pouch on the floor closes its open panel.
        scene.drag("inv0", "tile40");
        Assert.False(scene.shown("cntnPnl"));
    }
}
