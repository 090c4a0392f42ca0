using System.IO;
using System.Linq;
using Google2u;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the example's scene with its saved data in a folder of the test's own, and sets up
/// floors and items through the game's own classes.
/// </summary>
public static class TestGame
{
    public static string newPrefs()
    {
        var dir = Path.Combine(Path.GetTempPath(), "dngn-test-" + Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static GameScene start(string prefs = null, int seed = 7)
    {
        PlayerPrefs.folder = prefs ?? newPrefs();
        UnityEngine.Random.InitState(seed);
        var scene = GameScene.Build();
        scene.frames(GameScene.frameTime);
        return scene;
    }

    // Starts dungeon 0 from the menu and makes the player hit every time and never evade.
    public static GameScene startDngn(string prefs = null, int dngnID = 0)
    {
        var scene = start(prefs);
        scene.click("dngn" + dngnID);
        scene.click("howToPlay");
        var player = PlayerMgr.Instance;
        player.hit = 2f;
        player.eva = 0f;
        player.criRate = 0f;
        return scene;
    }

    public static string text(this GameScene scene, string name)
    {
        return scene.find(name).GetComponent<TextMeshProUGUI>().text;
    }

    public static bool shown(this GameScene scene, string name)
    {
        return scene.find(name).activeInHierarchy;
    }

    public static string sprite(this GameScene scene, string name)
    {
        return scene.find(name).GetComponent<UnityEngine.UI.Image>().sprite.name;
    }

    // Every tile plain ground with nothing on it, so that a test places only what it needs.
    public static void clearFloor()
    {
        var dngn = DngnMgr.Instance;
        for (int i = 0; i < dngn.tileAttrs.Count; i++)
        {
            dngn.tileAttrs[i].setTile((int)GroundType.ground);
        }
        dngn.tilePnl.updateAllTiles(dngn.tileAttrs);
    }

    public static TileAttr setTile(int tileID, GroundType gnd = GroundType.ground, ItemAttr obj = null, EnemyAttr enm = null, int grs = 0)
    {
        var tile = DngnMgr.Instance.tileAttrs[tileID];
        tile.setTile((int)gnd, obj, enm, grs);
        DngnMgr.Instance.updateTileByID(tileID);
        return tile;
    }

    public static EnemyAttr enemy(string enemyID, EnemyType type = EnemyType.Mob)
    {
        var enm = new EnemyAttr();
        enm.setEnemy(EnemyData.Instance.GetRow(enemyID));
        enm.enmType = type;
        return enm;
    }

    // Known items: their unknown state is set to identified.
    public static ItemAttr item(string itemUID)
    {
        var row = ItemData.Instance.GetRow(itemUID);
        var ia = row._itemType == "cntn" ? new CntnAttr() : new ItemAttr();
        ia.setItemAttr(row);
        DngnMgr.Instance.identifyItem(row._uidNum);
        if (ia is CntnAttr)
        {
            ((CntnAttr)ia).setCntnSize(row._fxVal[0]);
        }
        return ia;
    }

    public static ItemAttr eqp(string rowName, params ModType[] mods)
    {
        var ia = new ItemAttr();
        ia.setEqp(EqpData.Instance.GetRow(rowName));
        ia.forgeNum = 0;
        mods.ToList().ForEach(x => ia.addMod(x));
        return ia;
    }

    public static ItemAttr give(ItemAttr ia, int slot = -1)
    {
        Assert.True(PlayerMgr.Instance.addItemToInv(ia, slot));
        return ia;
    }
}
