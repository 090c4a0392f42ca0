/*
 * Checks the identify, dispel and merge panels through the scene. Clicking a scroll opens its
 * panel, and dragging an inventory slot onto the panel's background selects that item. The panel's
 * Do button applies the effect and its Cancel button releases the selection. The unknown helper
 * undoes the identification that TestGame.item performs, so that the item type starts out unknown.
 */
using Xunit;

/// <summary>
/// The identify, dispel and merge panels through the scene.
/// </summary>
public class ItemPnlTests
{
    static ItemAttr unknown(string itemUID)
    {
        var ia = TestGame.item(itemUID);
        // TestGame.item marks the item's type as identified, so setting that type's entry back to
        // 0 makes it unknown again. The cancel test reads it as unknown afterwards.
        DngnMgr.Instance.isUnknownItem[ia.uidNum] = 0;
        return ia;
    }

    [Fact]
    public void IdentifyRevealsTheDroppedItemsAndIsUsedUp()
    {
        var scene = TestGame.startDngn();
        var scroll = TestGame.give(TestGame.item("identifyScroll"), 0);
        TestGame.give(unknown("bread"), 1);
        var weapon = TestGame.eqp("Weapon0");
        weapon.IsUnknown = true;
        TestGame.give(weapon, 2);
        TestGame.give(unknown("wildWeed"), 3);
        Assert.EndsWith("雑草</color>", scene.text("inv1.name"));

        scene.click("inv0");
        Assert.True(scene.shown("identifyPnl"));
        // With nothing selected, the Do button only alerts and leaves the panel open.
        scene.click("identifyDo");
        Assert.Equal("鑑定するアイテムがありません。", scene.text("alert"));
        Assert.True(scene.shown("identifyPnl"));

        scene.drag("inv1", "identifyBg");
        // Selecting the same item twice is refused, and its slot is marked as selected.
        scene.drag("inv1", "identifyBg");
        Assert.Equal("すでに選択されています", scene.text("alert"));
        Assert.Equal("選択中", scene.text("inv1.ul"));
        // The wild weed is never selected, so after identifying it still shows its unknown name.
        scene.drag("inv2", "identifyBg");
        scene.click("identifyDo");

        Assert.Equal("鑑定しました", scene.text("alert"));
        Assert.False(scene.shown("identifyPnl"));
        Assert.Equal("パン", scene.text("inv1.name"));
        Assert.Equal("ダガー", scene.text("inv2.name"));
        Assert.EndsWith("雑草</color>", scene.text("inv3.name"));
        Assert.Equal("パン : 空腹を30回復する。", TestGame.item("bread").getItemInfoStr());
        // A successful identify uses up the scroll.
        Assert.DoesNotContain(scroll, PlayerMgr.Instance.itemList);
    }

    [Fact]
    public void DispelLiftsTheCurseSoTheWeaponComesOff()
    {
        var scene = TestGame.startDngn();
        TestGame.give(TestGame.item("dispelScroll"), 0);
        var weapon = TestGame.eqp("Weapon1");
        weapon.IsCursed = true;
        TestGame.give(weapon, 1);
        // The cursed weapon is equipped before the dispel, so the later click tests whether it can
        // come off.
        scene.click("inv1");

        scene.click("inv0");
        scene.drag("inv1", "dispelBg");
        scene.click("dispelDo");
        Assert.Equal("解呪しました", scene.text("alert"));
        Assert.False(weapon.IsCursed);
        // Only the weapon is left, so the dispel scroll was used up.
        Assert.Single(PlayerMgr.Instance.itemList);

        scene.click("inv1");
        Assert.Equal("ショートソードを外した", scene.text("alert"));
        Assert.False(weapon.IsEquiped);
    }

    [Fact]
    public void CancelReleasesTheItemsAndUsesNothing()
    {
        var scene = TestGame.startDngn();
        TestGame.give(TestGame.item("identifyScroll"), 0);
        var bread = TestGame.give(unknown("bread"), 1);

        scene.click("inv0");
        scene.drag("inv1", "identifyBg");
        scene.click("identifyCancel");
        Assert.False(scene.shown("identifyPnl"));
        // Cancelling releases the selection and keeps the scroll, so the list still holds two
        // items and the bread stays unknown.
        Assert.False(PlayerMgr.Instance.IsBookItem(bread));
        Assert.Equal(2, PlayerMgr.Instance.itemList.Count);
        Assert.True(DngnMgr.Instance.checkItemIsUnknown(bread.uidNum));
        Assert.Equal("", scene.text("inv1.ul"));
    }

    [Fact]
    public void MergeAddsTheMaterialsModsToTheBase()
    {
        var scene = TestGame.startDngn();
        TestGame.give(TestGame.item("meldScroll"), 0);
        var baseItem = TestGame.give(TestGame.eqp("Weapon1", ModType.xPlant), 1);
        TestGame.give(TestGame.eqp("Weapon2", ModType.Hit), 2);
        TestGame.give(TestGame.item("bread"), 3);
        var des = baseItem.itemDes;

        scene.click("inv0");
        scene.click("mergeDo");
        Assert.Equal("合成するアイテムがありません。", scene.text("alert"));
        // Only equipment can go into the merge panel, so the bread is refused.
        scene.drag("inv3", "mergeBg");
        Assert.Equal("装備品を入れてください", scene.text("alert"));
        // The first equipment dropped becomes the base, which the panel shows as the short sword.
        scene.drag("inv1", "mergeBg");
        scene.drag("inv2", "mergeBg");
        Assert.Equal(GameMgr.rarityCol[0] + "ショートソード</color>", scene.text("mergeBase.name"));
        scene.click("mergeDo");

        Assert.Equal("合成しました", scene.text("alert"));
        // The base keeps its own xPlant and gains Cross and Hit, and its name colour moves from
        // rarity 0 to rarity 2.
        Assert.Equal(new[] { ModType.xPlant, ModType.Cross, ModType.Hit }, baseItem.modList);
        Assert.Equal(GameMgr.rarityCol[2] + "ショートソード</color>", scene.text("inv1.name"));
        Assert.Equal(baseItem.getModStr() + " " + des + "基本攻撃力[" + baseItem.atk + "]", baseItem.getItemDes());
        // Only the base and one consumable remain, so the material weapon is gone after the merge.
        Assert.Equal(new[] { baseItem, PlayerMgr.Instance.itemList[1] }, PlayerMgr.Instance.itemList);
        Assert.Equal(ItemType.csm, PlayerMgr.Instance.itemList[1].itemType);
    }

    [Fact]
    public void WhileAPanelIsOpenNoOtherPanelOrConsumableWorks()
    {
        var scene = TestGame.startDngn();
        PlayerMgr.Instance.chp = 10;
        TestGame.give(TestGame.item("identifyScroll"), 0);
        TestGame.give(TestGame.item("dispelScroll"), 1);
        TestGame.give(TestGame.item("potion"), 2);

        scene.click("inv0");
        // While the identify panel is open, the clicks on the dispel scroll and the potion do
        // nothing, so HP stays at 10 and all three items stay.
        scene.click("inv1");
        scene.click("inv2");
        Assert.False(scene.shown("dispelPnl"));
        Assert.Equal("10/33", scene.text("hp"));
        Assert.Equal(3, PlayerMgr.Instance.itemList.Count);
    }
}
