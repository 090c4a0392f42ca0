/*
 * Checks the table-driven rules the dungeon uses, each after TestGame.startDngn sets up the
 * managers. These cover a floor's item list, random item creation, name colouring, slayer damage
 * and container slots. Some tests change the floor's rates or item list before drawing, so that
 * only one branch can be reached.
 */
using System.Collections.Generic;
using System.Linq;
using Google2u;
using Xunit;

/// <summary>
/// The tables, CntnAttr and the item and enemy rules, as the dungeon uses them.
/// </summary>
public class DataRulesTests
{
    [Fact]
    public void FloorListsOnlyItemsOfItsRankOrLower()
    {
        TestGame.startDngn();
        var floor = DngnMgr.Instance.crntFloorData;
        Assert.Equal(DngnData0.Instance.GetRow("f1")._itemRank, floor.itemRank);
        Assert.NotEmpty(floor.itemIDs);
        Assert.All(floor.itemIDs, x => Assert.True(ItemData.Instance.GetRow(x)._rank <= floor.itemRank));
        // Strictly fewer than all rows, so the rank filter drops at least one item above floor 1's
        // rank.
        Assert.True(floor.itemIDs.Count < ItemData.Instance.Rows.Count);
        Assert.Equal(floor.itemIDs.Count, floor.isUnknown.Count);
    }

    [Fact]
    public void RandomItemsAreEquipmentFromItsRowsOrSizedContainers()
    {
        var scene = TestGame.startDngn();
        // Many draws, so that both the equipment branch and the container branch occur; the
        // NotEmpty checks below need each of them.
        var items = Enumerable.Range(0, 400).Select(x => DngnMgr.Instance.createRandomItem(1f)).ToList();

        var eqps = items.Where(x => x.itemType == ItemType.eqp).ToList();
        Assert.NotEmpty(eqps);
        Assert.All(eqps, x => Assert.Contains(EqpData.Instance.Rows, r => r._sprID == x.sprID && r._atk == x.atk && r._def == x.def));
        var cntns = items.OfType<CntnAttr>().ToList();
        Assert.NotEmpty(cntns);
        // InRange is inclusive, so fxVal[1] - 1 makes fxVal[1] an exclusive cap: with 2 and 5,
        // sizes 2 to 4 pass.
        Assert.All(cntns, x => Assert.InRange(x.maxCntnSize, x.fxVal[0], x.fxVal[1] - 1));

        // A container keeps the floor's curse, and its unknown state is the pouch's (uid 6), not
        // that of the floor list's index 0.
        var floor = DngnMgr.Instance.crntFloorData;
        floor.cursedRate = 1f;
        floor.unknownRate = 0f;
        floor.itemIDs = new List<string> { "pouch" };
        DngnMgr.Instance.isUnknownItem[0] = 2;
        DngnMgr.Instance.isUnknownItem[6] = 0;
        cntns = Enumerable.Range(0, 100).Select(x => DngnMgr.Instance.createRandomItem(1f)).OfType<CntnAttr>().ToList();
        Assert.NotEmpty(cntns);
        Assert.All(cntns, x => Assert.True(x.IsCursed && x.IsUnknown));
        TestGame.give(cntns[0], 0);
        scene.click("inv0");
        // Clicking a cursed container in its slot raises the curse alert.
        Assert.Equal("呪いで使えない", scene.text("alert"));
    }

    [Fact]
    public void ItemNameAndModsAreColouredByModCount()
    {
        TestGame.startDngn();
        var plain = TestGame.eqp("Weapon0");
        var one = TestGame.eqp("Weapon0", ModType.xPlant);
        var two = TestGame.eqp("Weapon0", ModType.xPlant, ModType.Hit);
        var mod = ModData.Instance.GetRow("xPlant")._name[0];

        Assert.Equal("ダガー", plain.getItemName());
        Assert.Equal(GameMgr.rarityCol[0] + "ダガー</color>", one.getItemName());
        Assert.Equal(GameMgr.rarityCol[0] + mod + "</color>", one.getModStr());
        Assert.StartsWith(GameMgr.rarityCol[1] + mod + "/", two.getModStr());
        two.IsUnknown = true;
        // Once unknown, the name becomes the green generic type name, and the rarity colour of its
        // two mods is gone.
        Assert.Equal("<#0f0>ぶき?</color>", two.getItemName());
    }

    [Fact]
    public void EnemyTakesSlayerBonusThenDefence()
    {
        TestGame.startDngn();
        var plant = TestGame.enemy("enm3");
        var atk = new AtkAttr();
        atk.setDmg(4, false);
        // With two slayer mods the result is 5, not 8 (4 x 1.5 x 1.5 less 1), so only one 1.5
        // factor is applied here.
        atk.setMod(new List<ModType> { ModType.xPlant, ModType.xAnimal });
        plant.takeDmg(atk);
        // 4 x 1.5 = 6, less defence 1
        Assert.Equal(5, atk.dmg);
        Assert.True(atk.wasEffective);

        var plain = new AtkAttr();
        plain.setDmg(1, false);
        plant.takeDmg(plain);
        // Damage 1 less defence 1 still lands as 1, so a hit does at least 1; chp is down 5 + 1 =
        // 6.
        Assert.Equal(plant.mhp - 6, plant.chp);
        Assert.Equal(1, plain.dmg);
    }

    [Fact]
    public void ContainerRefusesWhenFullATakenOrOutsideSlotAndItself()
    {
        TestGame.startDngn();
        var cntn = new CntnAttr();
        cntn.setCntnSize(2);
        var a = TestGame.item("bread");
        var b = TestGame.item("potion");

        // Size 2 means slots 0 and 1. The container itself, slot 2 and a taken slot are refused. b
        // without a slot goes to free slot 0, and a third item finds no room.
        Assert.False(cntn.addItemToCntn(cntn));
        Assert.False(cntn.addItemToCntn(a, 2));
        Assert.True(cntn.addItemToCntn(a, 1));
        Assert.Equal(InvType.cntn, a.invType);
        Assert.False(cntn.addItemToCntn(b, 1));
        Assert.True(cntn.addItemToCntn(b));
        Assert.Equal(0, b.getInvSlot());
        Assert.False(cntn.addItemToCntn(TestGame.item("bomb")));
        Assert.Equal(2, cntn.itemList.Count);
    }
}
