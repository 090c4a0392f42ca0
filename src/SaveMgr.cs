/*
 * Turns the run in progress in DngnMgr and PlayerMgr into a ContinueData JSON string under one
 * PlayerPrefs key, and the lasting stones, money, character flags and dungeon unlock flags into an
 * IAPSaveData string under another. Items go through SaveItem one by one, so containers and the
 * containers inside them come back as CntnAttr with their contents. On Start the lasting data is
 * read first, and then the continue panel opens only if a run is saved. ViewMgr.showResultPnl
 * deletes the saved run and saves the lasting data when a run ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Saves and loads the run in progress (continue data) and what outlives a run (stones, money,
/// unlocked characters and dungeons) through PlayerPrefs.
/// </summary>
public class SaveMgr : SingletonMonoBehaviour<SaveMgr>
{
    [Tooltip("続きから再開するか確認するパネル"), SerializeField]
    public ContinuePnlCtrl continuePnl;

    /// <summary>
    /// Each key holds one whole JSON string, and Start checks whether the continue key exists to
    /// open or hide the continue panel.
    /// </summary>
    const string continueKey = "ContinueData";
    const string iapKey = "IAPData";

    [Serializable]
    public class ContinueData
    {
        public int dngnID;
        public int floorNum;
        public int doorNum;
        public int turnNum;
        public int enemyTotal;
        public int eliteTotal;
        public int bossTotal;
        public List<int> isUnknownItem = new List<int>();

        public int charID;
        public int chp;
        public int cHunger;
        public int crntLv;
        public int crntExp;
        public int cGrassNum;
        public List<SaveItem> items = new List<SaveItem>();
    }

    // An item as JSON; a container also keeps its contents, which may hold containers too.
    [Serializable]
    public class SaveItem
    {
        /// <summary>
        /// This is the item's own JSON, written from its runtime type, and isCntn tells
        /// tFromSaveItem whether to read it back as CntnAttr or as ItemAttr.
        /// </summary>
        public string item;
        public bool isCntn;
        public List<SaveItem> contents = new List<SaveItem>();
    }

    [Serializable]
    public class IAPSaveData
    {
        public int[] stoneNum;
        public int moneyNum;
        public int[] charFlag;
        public int[] dngnUnlockFlgs;
    }

    // Start is called before the first frame update
    void Start()
    {
        // The lasting data is loaded before the panel is chosen; if none is saved, the player's
        // and DngnMgr's current values stay.
        loadIAPdata();
        if (PlayerPrefs.HasKey(continueKey))
        {
            continuePnl.setPnl();
        }
        else
        {
            continuePnl.initPnl();
        }
    }

    public void saveContinueData()
    {
        var tDngn = DngnMgr.Instance;
        var tPlayer = PlayerMgr.Instance;
        var tData = new ContinueData
        {
            dngnID = tDngn.crntDngnID,
            floorNum = tDngn.crntFloorNum,
            doorNum = tDngn.crntDoorNum,
            turnNum = tDngn.turnNum,
            enemyTotal = tDngn.enemyTotal,
            eliteTotal = tDngn.eliteTotal,
            bossTotal = tDngn.bossTotal,
            isUnknownItem = tDngn.isUnknownItem.ToList(),
            charID = tPlayer.crntCharID,
            chp = tPlayer.chp,
            cHunger = tPlayer.cHunger,
            crntLv = tPlayer.crntLv,
            crntExp = tPlayer.crntExp,
            cGrassNum = tPlayer.cGrassNum,
        };
        // Each item goes through tToSaveItem, so a container in the inventory keeps what it holds.
        tData.items = tPlayer.itemList.Select(x => tToSaveItem(x)).ToList();
        PlayerPrefs.SetString(continueKey, JsonUtility.ToJson(tData));
    }

    /// <summary>
    /// Puts the saved run back into DngnMgr and PlayerMgr; DngnMgr.continueDngn then builds its
    /// floor.
    /// </summary>
    public void loadContinueData()
    {
        var tData = JsonUtility.FromJson<ContinueData>(PlayerPrefs.GetString(continueKey));
        var tDngn = DngnMgr.Instance;
        var tPlayer = PlayerMgr.Instance;

        tDngn.crntDngnID = tData.dngnID;
        tDngn.crntFloorNum = tData.floorNum;
        tDngn.crntDoorNum = tData.doorNum;
        tDngn.turnNum = tData.turnNum;
        tDngn.enemyTotal = tData.enemyTotal;
        tDngn.eliteTotal = tData.eliteTotal;
        tDngn.bossTotal = tData.bossTotal;
        tDngn.isUnknownItem = tData.isUnknownItem;

        tPlayer.crntCharID = tData.charID;
        tPlayer.chp = tData.chp;
        tPlayer.cHunger = tData.cHunger;
        tPlayer.crntLv = tData.crntLv;
        tPlayer.crntExp = tData.crntExp;
        tPlayer.cGrassNum = tData.cGrassNum;
        // The inventory is replaced, not merged, and the rebuilt items are new objects made from
        // JSON.
        tPlayer.itemList = tData.items.Select(x => tFromSaveItem(x)).ToList();
    }

    /// <summary>
    /// This is recursive: a container holding a container gives a SaveItem whose contents hold
    /// another SaveItem with its own contents, and any item that is not a CntnAttr gets an empty
    /// contents list.
    /// </summary>
    SaveItem tToSaveItem(ItemAttr ia)
    {
        var tCntn = ia as CntnAttr;
        return new SaveItem
        {
            item = JsonUtility.ToJson(ia),
            isCntn = tCntn != null,
            contents = tCntn == null ? new List<SaveItem>() : tCntn.itemList.Select(x => tToSaveItem(x)).ToList(),
        };
    }

    /// <summary>
    /// JsonUtility.FromJson needs the target type, so the isCntn flag picks it; a container's
    /// itemList is then rebuilt from contents, one nesting level per call.
    /// </summary>
    ItemAttr tFromSaveItem(SaveItem si)
    {
        if (!si.isCntn)
        {
            return JsonUtility.FromJson<ItemAttr>(si.item);
        }
        var tCntn = JsonUtility.FromJson<CntnAttr>(si.item);
        tCntn.itemList = si.contents.Select(x => tFromSaveItem(x)).ToList();
        return tCntn;
    }

    public void deleteContinueData()
    {
        PlayerPrefs.DeleteKey(continueKey);
    }

    public void saveIAPdata()
    {
        var tDngn = DngnMgr.Instance;
        var tPlayer = PlayerMgr.Instance;
        var tData = new IAPSaveData
        {
            stoneNum = tPlayer.stoneNum,
            moneyNum = tPlayer.moneyNum,
            charFlag = tPlayer.charFlag,
            dngnUnlockFlgs = tDngn.dngnUnlockFlgs,
        };
        // ToJson runs at once, so the player's arrays are written as they are at this call.
        PlayerPrefs.SetString(iapKey, JsonUtility.ToJson(tData));
    }

    void loadIAPdata()
    {
        // If nothing is saved, the current values stay and the main menu is not refreshed from
        // here.
        if (!PlayerPrefs.HasKey(iapKey)) return;

        var tData = JsonUtility.FromJson<IAPSaveData>(PlayerPrefs.GetString(iapKey));
        var tPlayer = PlayerMgr.Instance;
        tPlayer.stoneNum = tData.stoneNum;
        tPlayer.moneyNum = tData.moneyNum;
        tPlayer.charFlag = tData.charFlag;
        DngnMgr.Instance.dngnUnlockFlgs = tData.dngnUnlockFlgs;

        // After the values change, the money and stone methods run and setMainMenu rebuilds the
        // dungeon button labels from the loaded unlock flags.
        tPlayer.updateMoneyNum();
        tPlayer.updateStoneNum();
        ViewMgr.Instance.setMainMenu();
    }
}
