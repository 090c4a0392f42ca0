/*
 * Holds one player's run state (stats, level, hunger, money, stones, inventory and worn equipment)
 * as a singleton and keeps the HUD texts, bars and inventory buttons in step with it. Start wires
 * each inventory button's click, drag and drop streams to item use, equipping, containers and the
 * merge, identify and dispel panels, then loads stats and draws the buttons. Buttons hold no state
 * of their own: updateInvBtns rebuilds them from itemList using each item's slot number, and it
 * ends in updatePlayerInfo, so most mutators finish by calling one of the two. Damage, hunger and
 * turn code calls DngnMgr for death and turn advance, while ViewMgr shows alerts, logs and popups.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerMgr : SingletonMonoBehaviour<PlayerMgr>
{
    [HideInInspector] public TextMeshProUGUI moneyTMP;
    [HideInInspector] public TextMeshProUGUI stoneTMP;
    [HideInInspector] public ActorImgCtrl charImg;

    [HideInInspector] public TextMeshProUGUI lvTMP;
    [HideInInspector] public TextMeshProUGUI hpTMP;
    [HideInInspector] public TextMeshProUGUI hngTMP;
    [HideInInspector] public TextMeshProUGUI atkTMP;
    [HideInInspector] public TextMeshProUGUI defTMP;
    [HideInInspector] public Slider expBar;
    [HideInInspector] public Slider hpBar;
    [HideInInspector] public Slider hungerBar;
    [HideInInspector] public Button playerMenuBtn;
    [HideInInspector] public WaitBtnCtrl waitBtn;
    [HideInInspector] public Transform invBtnParent;
    /// <summary>
    /// The index in this list is the inventory slot number. Items store their slot through
    /// setInvSlot, and updateInvBtns indexes this list with it, so every stored slot must be below
    /// Count.
    /// </summary>
    [HideInInspector] public List<InvBtnCtrl> invBtns = new List<InvBtnCtrl>();

    [HideInInspector] public CntnPnlCtrl cntnPnl;
    [HideInInspector] public MergePnlCtrl mergePnl;
    [HideInInspector] public IdentifyPnlCtrl identifyPnl;
    [HideInInspector] public DispelPnlCtrl dispelPnl;

    [HideInInspector] public int crntCharID;

    /// <summary>
    /// This is the base max HP from the character data. MHP adds the level bonus when it is read,
    /// so stat code reads MHP rather than this field.
    /// </summary>
    private int mhp;
    [HideInInspector] public int chp;
    [HideInInspector] public int mHunger;
    [HideInInspector] public int cHunger;

    /// <summary>
    /// This is the number of living turns between hunger ticks, counted in crntStarve by nextTurn.
    /// digestHeal is the HP restored on each tick while food remains.
    /// </summary>
    [HideInInspector] public int starveSpd = 4;
    [HideInInspector] public int crntStarve = 0;
    [HideInInspector] public int digestHeal = 1;

    /// <summary>
    /// addGrassNum clamps cGrassNum to 0..mGrassNum.
    /// </summary>
    [HideInInspector] public int mGrassNum;
    [HideInInspector] public int cGrassNum;

    [HideInInspector] public float hit;
    [HideInInspector] public float eva;
    [HideInInspector] public float criRate;
    [HideInInspector] public float criDmg;

    [HideInInspector] public ItemFx weedSkl;
    [HideInInspector] public int weedVal;

    public int baseAtk;
    public int baseDef;

    [HideInInspector] public int crntLv;
    [HideInInspector] public int nextExp;
    [HideInInspector] public int crntExp;

    [HideInInspector] public List<string> perkList = new List<string>();

    public int moneyNum;
    /// <summary>
    /// There is one counter per StoneType value, indexed by casting the enum to int. cnsmStone
    /// spends paid stones before free ones.
    /// </summary>
    public int[] stoneNum = new int[System.Enum.GetNames(typeof(StoneType)).Length];

    [HideInInspector] public int playTime;

    /// <summary>
    /// There is one unlock flag per character ID, and a nonzero value means unlocked. Only ID 0
    /// starts unlocked. unlockChar accepts IDs 0 to 7, matching the eight entries.
    /// </summary>
    [HideInInspector] public int[] charFlag = { 1, 0, 0, 0, 0, 0, 0, 0 };
    public List<ItemAttr> itemList = new List<ItemAttr>();
    private ItemAttr crntWeapon;
    private ItemAttr crntShield;
    /// <summary>
    /// This holds the item dragged from an inventory button, and dragDone clears it. Drags that
    /// start in the container panel are tracked by cntnPnl instead.
    /// </summary>
    private ItemAttr DragItem;
    /// <summary>
    /// These are items added through addToBookItem, including the item that opened a merge,
    /// identify or dispel panel. updateInvBtns labels them while such a panel is open, and
    /// removeBookItem deletes them from the inventory or their container.
    /// </summary>
    [SerializeField] private List<ItemAttr> bookItemList = new List<ItemAttr>();

    /// <summary>
    /// When this is set, giveDmgToPlayer zeroes the hit and returns before evasion, HP and death
    /// handling. giveTrueDmgToPlayer does not check it.
    /// </summary>
    public bool isImmunity = false;

    /// <summary>
    /// Max HP grows by 3 per level, so a base of 20 at level 4 reads as 32. The setter stores only
    /// the base, so the level bonus is never saved into mhp.
    /// </summary>
    public int MHP
    {
        get
        {
            return mhp + crntLv * 3;
        }
        set
        {
            mhp = value;
        }
    }

    public bool IsAlive
    {
        get
        {
            return chp > 0;
        }
    }

    /// <summary>
    /// This is true at or below a quarter of MHP, rounded up. With MHP 32 the threshold is 8, so 8
    /// HP counts as dying. updatePlayerInfo passes this value to ViewMgr.changeUICol.
    /// </summary>
    public bool IsDying
    {
        get { return chp <= Mathf.CeilToInt(MHP * 0.25f); }
    }

    /// <summary>
    /// An inventory drag of a cnst item doesn't count, so dropping one on a button does nothing. A
    /// container-panel drag counts whatever the item is.
    /// </summary>
    public bool HasDragItem
    {
        get
        {
            return (DragItem != null && DragItem.itemType != ItemType.cnst) || cntnPnl.HasDragItem;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < invBtns.Count; i++)
        {
            // This copies the loop index for the lambdas below. A C# for-loop variable is shared
            // by all iterations, so capturing i directly would leave every handler reading its
            // final value, one past the last button.
            var temp_i = i;
            invBtns[temp_i].OnClick.Subscribe(x =>
            {
                // A click dispatches on the item kind. Merge, identify and dispel items open their
                // panel only while none of those three panels is open; kinds not listed do
                // nothing.
                switch (invBtns[temp_i].thisItem.itemType)
                {
                    case ItemType.csm:
                        useItem(invBtns[temp_i].thisItem);
                        break;
                    case ItemType.cast:
                        SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg("投げて使うようだ", 1.4f);
                        break;
                    case ItemType.eqp:
                        eqpItem(invBtns[temp_i].thisItem);
                        break;
                    case ItemType.cntn:
                        openContainer(invBtns[temp_i].thisItem);
                        break;
                    case ItemType.meld:
                        if (canOpenItemPnl())
                            openMergePnl(invBtns[temp_i].thisItem);
                        break;
                    case ItemType.identify:
                        if (canOpenItemPnl())
                            openIdentifyPnl(invBtns[temp_i].thisItem);
                        break;
                    case ItemType.dispel:
                        if (canOpenItemPnl())
                            openDispelPnl(invBtns[temp_i].thisItem);
                        break;
                }

            });

            // Starting a drag shows a floating icon through EntityMgr and records the item, so a
            // drop handler can fetch it with getDragItem.
            invBtns[temp_i].OnBeginDragRx.Subscribe(x =>
            {
                SingletonMonoBehaviour<EntityMgr>.Instance.createDrgItem(invBtns[temp_i].thisItem.SprID, invBtns[temp_i].thisItem.getItemName(), x);
                DragItem = invBtns[temp_i].thisItem;
            });

            invBtns[temp_i].OnDragRx.Subscribe(x =>
            {
                SingletonMonoBehaviour<EntityMgr>.Instance.moveDrgItem(x);

            });

            // Ending a drag, whether or not it was dropped on a button, clears the drag state and
            // the floating icon through dragDone.
            invBtns[temp_i].OnEndDragRx.Subscribe(x =>
            {
                dragDone();

            });

            invBtns[temp_i].OnDropRx.Subscribe(x =>
              {
                  // temp_i is the slot being dropped onto. getDragItem gives the dragged item,
                  // preferring a container-panel drag over an inventory drag.
                  if (SingletonMonoBehaviour<PlayerMgr>.Instance.HasDragItem) {
                      var tDragItem = SingletonMonoBehaviour<PlayerMgr>.Instance.getDragItem();

                      switch (tDragItem.invType)
                      {
                          //アイテムの入れ替え
                          case InvType.inv:
                              //スロットに空きがある場合
                              if (!tSlotHasItem(temp_i))
                              {
                                  tDragItem.setInvSlot(temp_i);
                              }
                              else if (tSlotItemIsCntn(temp_i))
                              {
                                  // The item moves into the container in that slot. It leaves
                                  // itemList only if addItemToCntn accepted it; a refused item
                                  // stays where it was.
                                  var tCntn = tGetCntnInSlot(temp_i);
                                  var isSucceed = tCntn.addItemToCntn(tDragItem);
                                  if (isSucceed)
                                  {
                                      removeItemFromInv(tDragItem);
                                      SingletonMonoBehaviour<PlayerMgr>.Instance.cntnPnl.updateCntnBtns();
                                  }
                              }
                              else
                              {
                                  // The occupant moves first to the dragged item's old slot, and
                                  // then the dragged item takes the target. In the other order
                                  // both items would share temp_i, and the Find in tMoveSlotItemTo
                                  // could pick the dragged item. Example: dragging slot 2 onto
                                  // slot 5 leaves the old slot-5 item in 2 and the dragged item in
                                  // 5.
                                  tMoveSlotItemTo(temp_i, tDragItem.getInvSlot());

                                  tDragItem.setInvSlot(temp_i);
                              }
                              break;
                          case InvType.cntn:
                              // An item from a container can land on an occupied slot only if that
                              // slot holds another container. A non-container occupant makes the
                              // drop do nothing.
                              if (tSlotHasItem(temp_i))
                              {
                                  if(tSlotItemIsCntn(temp_i))
                                  {
                                      var tCntn = tGetCntnInSlot(temp_i);
                                      var isSucceed = tCntn.addItemToCntn(tDragItem);
                                      if (isSucceed)
                                      {
                                          cntnPnl.removeItemFromCntn(tDragItem);
                                          SingletonMonoBehaviour<PlayerMgr>.Instance.cntnPnl.updateCntnBtns();
                                      }
                                  }
                              }
                              else {
                                  // This branch runs only for an empty slot, so addItemToInv
                                  // places the item exactly at temp_i.
                                  var isSucceed = SingletonMonoBehaviour<PlayerMgr>.Instance.addItemToInv(tDragItem, temp_i);
                                  //CntnからInvへの変更に成功した場合、削除処理を走らせる
                                  if (isSucceed) cntnPnl.removeItemFromCntn(tDragItem);
                              }
                              break;
                      }
                      // Drag state is cleared and the buttons are rebuilt after every handled
                      // drop, including drops that changed nothing.
                      dragDone();
                      updateInvBtns();
                  }
              });

            updateMoneyNum();
            updateStoneNum();

        }

        playerMenuBtn.OnClickAsObservable().Subscribe(x =>
        {
            ViewMgr.Instance.showPlayerMenu();
        });

        // The stream yields a turn count x. One turn writes a new log line, and larger counts go
        // through showOverwriteLog with the count. Each emission advances the dungeon by one
        // nextTurn call.
        waitBtn.OnLongPressed.Subscribe(x =>
         {
             if (x <= 1)
             {
                 ViewMgr.Instance.showLog("1ターン待機した。", false);
             }
             else
             {
                 ViewMgr.Instance.showOverwriteLog(x + "ターン待機した。");
             }
             DngnMgr.Instance.nextTurn();
         });

        // Stats are loaded before updateInvBtns, which ends by writing them to the HUD.
        initPlayerStats();
        updateInvBtns();
    }

    /// <summary>
    /// This starts a fresh character from CharData row crntCharID. Hunger is full, the level is 1
    /// with 10 EXP to go (equal to calcNextExp(1)), and there is no worn equipment and no grass.
    /// itemList is left as it is; initInv empties it.
    /// </summary>
    public void initPlayerStats()
    {
        var tData = Google2u.CharData.Instance.Rows[crntCharID];
        charImg.setSpr(SingletonMonoBehaviour<DBMgr>.Instance.getCharSprArray(crntCharID).ToList());
        MHP = tData._mhp;
        mHunger = tData._hunger;
        cHunger = mHunger;

        baseAtk = tData._atk;
        baseDef = tData._def;
        hit = tData._hit;

        eva = tData._eva;
        criRate = tData._criRate;
        criDmg = tData._criDmg;

        weedSkl = GameMgr.tStrToEnum<ItemFx>(tData._weedSkl);
        weedVal = tData._weedVal;

        perkList.Clear();
        perkList.AddRange(tData._perkItem);

        crntLv = 1;
        nextExp = 10;
        crntExp = 0;
        // After the level reset, since MHP counts the level.
        chp = MHP;

        crntWeapon = null;
        crntShield = null;

        // addGrassNum clamps totals to this cap and to a minimum of 0.
        mGrassNum = 999999999;
        cGrassNum = 0;

        updatePlayerInfo();
    }

    /// <summary>
    /// This reloads the per-character constants for a resumed run but keeps crntLv, crntExp, chp,
    /// cHunger and cGrassNum, recomputing only nextExp from the kept level. crntWeapon and
    /// crntShield are rebuilt from the IsEquiped flags stored on the items; if two items of one
    /// kind are flagged, the later one in itemList wins. The HUD is not refreshed here.
    /// </summary>
    public void continuePlayerStats()
    {
        var tData = Google2u.CharData.Instance.Rows[crntCharID];
        charImg.setSpr(SingletonMonoBehaviour<DBMgr>.Instance.getCharSprArray(crntCharID).ToList());
        MHP = tData._mhp;
        mHunger = tData._hunger;

        baseAtk = tData._atk;
        baseDef = tData._def;
        hit = tData._hit;

        eva = tData._eva;
        criRate = tData._criRate;
        criDmg = tData._criDmg;

        weedSkl = GameMgr.tStrToEnum<ItemFx>(tData._weedSkl);
        weedVal = tData._weedVal;

        perkList.Clear();
        perkList.AddRange(tData._perkItem);

        nextExp = calcNextExp(crntLv);

        crntWeapon = null;
        crntShield = null;

        mGrassNum = 999999999;

        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].itemType == ItemType.eqp && itemList[i].IsEquiped)
            {
                switch (itemList[i].eqpType)
                {
                    case EqpType.Weapon:
                        crntWeapon = itemList[i];
                        break;
                    case EqpType.Shield:
                        crntShield = itemList[i];
                        break;

                }
            }
        }
    }

    /// <summary>
    /// IDs past the end of the flag array read as locked instead of throwing.
    /// </summary>
    public bool charIsUnlocked(int charID)
    {
        if (charID >= charFlag.Length)
        {
            return false;
        }

        return charFlag[charID] > 0;
    }

    /// <summary>
    /// Out-of-range IDs are logged and ignored.
    /// </summary>
    public void unlockChar(int charID)
    {
        if (charID < 0 || 8 <= charID)
        {
            Debug.Log("wrong index:" + charID);
            return;
        }
        charFlag[charID] = 1;
    }

    /// <summary>
    /// Changing the character resets level, HP, hunger and equipment through initPlayerStats.
    /// </summary>
    public void setCrntCharID(int id)
    {
        crntCharID = id;
        initPlayerStats();
    }

    public int getCrntCharID()
    {
        return crntCharID;
    }

    /// <summary>
    /// Equipping the item already worn takes it off, and any other item replaces the current one of
    /// its kind. A cursed item in that slot blocks both. The alert shows attack or defense before
    /// and after the change.
    /// </summary>
    public void eqpItem(ItemAttr ia)
    {
        if (ia.itemType != ItemType.eqp)
        {
            return;
        }

        switch (ia.eqpType)
        {
            case EqpType.Weapon:
                if (crntWeapon != null && crntWeapon.IsCursed)
                {
                    SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg("呪いで装備を変更できない", 1.4f);
                    return;
                }

                // The old item's flag is cleared before the same-item check, so both the take-off
                // path and the replace path leave it unflagged.
                if (crntWeapon != null)
                    crntWeapon.setEqpFlag(false);

                if (crntWeapon == ia)
                {
                    SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg(crntWeapon.getItemName() + "を外した", 1.4f);
                    crntWeapon = null;
                }
                else {
                    // tPrev is read while crntWeapon still points at the old weapon, so it
                    // includes that weapon's attack. Example: baseAtk 5, level 2 and an old weapon
                    // with 3 give 10; a new weapon with 6 gives 13, shown as 10, then the rise
                    // color tag, then -> 13.
                    var tPrev = getPlayerAtk();
                    ia.setEqpFlag(true);
                    crntWeapon = ia;

                    if (crntWeapon.IsCursed)
                    {
                        SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg(crntWeapon.getItemName() + "は呪われていた!", 1.4f);
                    }
                    else
                    {
                        // These are TextMeshPro color tags: one for a rise, another for a drop,
                        // and the default when the value is unchanged. The tag sits before the
                        // arrow, so it colors the new value.
                        string tColor = "<#fff>";
                        if (tPrev < getPlayerAtk())
                        {
                            tColor = "<#4f4>";
                        }
                        else if (tPrev > getPlayerAtk())
                        {
                            tColor = "<#f80>";
                        }

                        SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg(
                string.Format("{0}を装備した {1} {2}-> {3}", crntWeapon.getItemName()
                                                      , tPrev
                                                      , tColor
                                                      , getPlayerAtk())
                , 1.4f);
                    }
                }

                break;

            case EqpType.Shield:
                if (crntShield != null && crntShield.IsCursed)
                {
                    SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg("呪いで装備を変更できない", 1.4f);
                    return;
                }

                if (crntShield != null)
                    crntShield.setEqpFlag(false);

                if (crntShield == ia)
                {
                    SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg(crntShield.getItemName() + "を外した", 1.4f);
                    crntShield = null;
                }
                else {
                    // This is the same before-and-after comparison as the weapon branch, using
                    // defense and the shield.
                    var tPrev = getPlayerDef();
                    ia.setEqpFlag(true);
                    crntShield = ia;
                    if (crntShield.IsCursed)
                    {
                        SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg(crntShield.getItemName() + "は呪われていた!", 1.4f);
                    }
                    else
                    {
                        string tColor = "<#fff>";
                        if (tPrev < getPlayerDef())
                        {
                            tColor = "<#4f4>";
                        }
                        else if (tPrev > getPlayerDef())
                        {
                            tColor = "<#f80>";
                        }
                        SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg(
              string.Format("{0}を装備した {1} {2}-> {3}", crntShield.getItemName()
                                                    , tPrev
                                                    , tColor
                                                    , getPlayerDef())
              , 1.4f);
                    }
                }

                break;
        }

        // updateInvBtns shows the new flags on the buttons and, through updatePlayerInfo,
        // refreshes the attack and defense text.
        updateInvBtns();
    }

    /// <summary>
    /// This deletes the worn weapon. The flag is cleared first so removeItemFromInv sees the item
    /// as unequipped and doesn't call back into this method. crntWeapon is dereferenced without a
    /// check, so a weapon must be worn.
    /// </summary>
    public void removeCrntWeapon()
    {
        crntWeapon.setEqpFlag(false);
        removeItemFromInv(crntWeapon);
        crntWeapon = null;
        updatePlayerInfo();
    }

    public void removeCrntShield()
    {
        crntShield.setEqpFlag(false);
        removeItemFromInv(crntShield);
        crntShield = null;
        updatePlayerInfo();
    }

    /// <summary>
    /// This adds forgeNum to the worn weapon's forge count and lifts any curse on it. With no
    /// weapon worn it returns false and changes nothing, and useItem turns that into a not-equipped
    /// alert.
    /// </summary>
    public bool forgeCrntWeapon(int forgeNum)
    {
        if (crntWeapon != null)
        {
            crntWeapon.forgeNum += forgeNum;

            if (crntWeapon.IsCursed)
            {
                crntWeapon.IsCursed = false;
                SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg(
      crntWeapon.getItemName() + "の呪いが解けた"
      , 1.4f);
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    public bool forgeCrntShield(int forgeNum)
    {
        if (crntShield != null)
        {
            crntShield.forgeNum += forgeNum;

            if (crntShield.IsCursed)
            {
                crntShield.IsCursed = false;
                SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg(
      crntShield.getItemName() + "の呪いが解けた"
      , 1.4f);
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// This applies each effect of a consumable in list order, then spends one use. It does nothing
    /// for non-consumables or while a merge, identify or dispel panel is open. Cursed items are
    /// refused with an alert.
    /// </summary>
    public void useItem(ItemAttr ia)
    {
        if (ia.itemType != ItemType.csm)
        {
            return;
        }

        if (!canOpenItemPnl())
        {
            return;
        }

        if (ia.IsCursed)
        {
            SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg("呪いで使えない", 1.4f);
            return;
        }

        DngnMgr.Instance.usedUnknownItem(ia);
        var isSucceed = true;
        // Items with uidNum 0 take their first effect from the character's weed skill and value,
        // so the same item acts differently per character. fxType and fxVal need at least one
        // entry.
        if (ia.uidNum == 0)
        {
            ia.fxType[0] = weedSkl;
            ia.fxVal[0] = weedVal;
        }

        // isSucceed ends as the result of the last forge or unhandled effect, since heal, food,
        // damage and scan leave it unchanged. Example: Heal followed by ForgeWeapon with no weapon
        // gives false, so the heal happens but no use is spent.
        for (int i = 0; i < ia.fxType.Count; i++)
        {
            switch (ia.fxType[i])
            {
                case ItemFx.Heal:
                    healPlayer(ia.fxVal[i]);
                    SingletonMonoBehaviour<ViewMgr>.Instance.showPopupOnPlayer("<#4f0>" + ia.fxVal[i]);
                    break;

                case ItemFx.Food:
                    feedPlayer(ia.fxVal[i]);
                    SingletonMonoBehaviour<ViewMgr>.Instance.showPopupOnHunger("<#ff0>" + ia.fxVal[i]);
                    break;

                case ItemFx.Dmg:
                    // Dmg effects ignore defense, evasion and immunity, and they can kill the
                    // player.
                    giveTrueDmgToPlayer(ia.fxVal[i]);
                    break;

                case ItemFx.Scan:
                    DngnMgr.Instance.scanField(ia.fxVal[i]);
                    break;

                case ItemFx.ForgeWeapon:
                    isSucceed = forgeCrntWeapon(ia.fxVal[i]);
                    if (isSucceed)
                    {
                        SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg("武器を強化しました", 1.4f);
                    }
                    else {
                        SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg("武器を装備していません", 1.4f);
                    }
                    break;

                case ItemFx.ForgeShield:
                    isSucceed = forgeCrntShield(ia.fxVal[i]);
                    if (isSucceed)
                    {
                        SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg("防具を強化しました", 1.4f);
                    }
                    else
                    {
                        SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg("防具を装備していません", 1.4f);
                    }
                    break;

                default:
                    Debug.Log("Not Implemented.");
                    isSucceed = false;
                    break;
            }
        }

        // A use is spent only on success. cnsmItem(1) returns the remaining count, and at 0 the
        // item is removed from the inventory or through the container panel, depending on invType.
        if (isSucceed) {
            int tNum = ia.cnsmItem(1);
            if (tNum == 0)
            {
                switch (ia.invType)
                {
                    case InvType.inv:
                        removeItemFromInv(ia);
                        break;
                    case InvType.cntn:
                        cntnPnl.removeItemFromCntn(ia);
                        break;
                }
            }

            updateInvBtns();
        }
    }

    /// <summary>
    /// A worn item is unequipped first, through removeCrntWeapon or removeCrntShield, which call
    /// back here once its flag is cleared. The item is then taken out of itemList if still present.
    /// The buttons are rebuilt in every case.
    /// </summary>
    public bool removeItemFromInv(ItemAttr ia)
    {

        bool isSucceed = false;
        if (ia.itemType == ItemType.eqp && ia.IsEquiped)
        {
            switch (ia.eqpType)
            {
                case EqpType.Weapon:
                    removeCrntWeapon();
                    break;
                case EqpType.Shield:
                    removeCrntShield();
                    break;
            }
        }

        if (itemList.Contains(ia))
        {
            itemList.Remove(ia);
            isSucceed = true;
        }
            
        updateInvBtns();
        return isSucceed;
    }

    /// <summary>
    /// This searches containers held directly in itemList, one level deep, and removes only the
    /// first match. The buttons are not rebuilt here.
    /// </summary>
    public void findAndRemoveFromCntn(ItemAttr ia)
    {
        var tCntnList = itemList.FindAll(x => x.itemType == ItemType.cntn).Select(x => (CntnAttr)x).ToList();
        for (int i = 0; i < tCntnList.Count; i++)
        {
            if (tCntnList[i].itemList.Contains(ia))
            {
                tCntnList[i].itemList.Remove(ia);
                return;
            }
        }
    }

    /// <summary>
    /// Every reserved item is deleted from the inventory or its container. The list is then
    /// cleared, which also rebuilds the buttons.
    /// </summary>
    public void removeBookItem()
    {
        for (int i = 0; i < bookItemList.Count; i++)
        {
            if (bookItemList[i].invType == InvType.inv)
            {
                removeItemFromInv(bookItemList[i]);
            }
            else
            {
                findAndRemoveFromCntn(bookItemList[i]);
            }
        }

        clearBookItem();
    }

    /// <summary>
    /// Inventory items go through removeItemFromInv, and any other invType through the container
    /// search.
    /// </summary>
    public void findAndRemove(ItemAttr ia)
    {
        if(ia.invType == InvType.inv)
        {
            removeItemFromInv(ia);
        }
        else
        {
            findAndRemoveFromCntn(ia);
        }
    }

    /// <summary>
    /// A slot of -1 means the lowest free slot, and a given slot must be empty. On failure the item
    /// is neither placed nor added, and the buttons are rebuilt either way. The slot is set before
    /// the item joins itemList, so updateInvBtns can place it at once.
    /// </summary>
    public bool addItemToInv(ItemAttr ia, int slot = -1)
    {
        bool isSucceed = true;
        //スロットの指定がある場合
        if (slot >= 0)
        {
            if (tSlotHasItem(slot))
            {
                isSucceed = false;
            }
            else
            {
                ia.setInvSlot(slot);
            }
        }
        else
        {
            int tSlot = tGetEmptyInvSlot();
            if (tSlot < 0)
            {
                isSucceed = false;
            }
            else
            {
                ia.setInvSlot(tSlot);
            }
        }

        if (isSucceed)
        {
            itemList.Add(ia);
        }

        updateInvBtns();

        return isSucceed;
    }

    /// <summary>
    /// Every button is cleared first, then each item is set on the button at its slot. While an
    /// item panel is open, reserved items get a 選択中 (selected) label. The method ends by refreshing
    /// the stats HUD.
    /// </summary>
    public void updateInvBtns()
    {
        for (int i = 0; i < invBtns.Count; i++)
        {
            invBtns[i].initBtn();
        }

        for (int i = 0; i < itemList.Count; i++)
        {
            invBtns[itemList[i].getInvSlot()].setBtn(itemList[i]);
            if(!canOpenItemPnl() && bookItemList.Contains(itemList[i]))
            {
                invBtns[itemList[i].getInvSlot()].overwriteULStr("選択中");
            }
        }
        updatePlayerInfo();
    }

    public void initInv()
    {
        itemList.Clear();
        updateInvBtns();
    }

    /// <summary>
    /// Weapon or shield is picked with even odds, and null is returned if that slot is empty,
    /// without trying the other. With only a weapon worn, about half the calls return null.
    /// </summary>
    public ItemAttr getRandomCrntEqp()
    {
        if(Random.value < 0.5f)
        {
            if(crntWeapon != null)
            {
                return crntWeapon;
            }
        }
        else
        {
            if (crntShield != null)
            {
                return crntShield;
            }
        }

        return null;
    }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so any index from 0 to Count-1 can come
    /// back.
    /// </summary>
    public ItemAttr getRandomItemInInv()
    {
        if (itemList.Count == 0)
        {
            return null;
        }
        else
        {
            return itemList[Random.Range(0, itemList.Count)];
        }
    }

    /// <summary>
    /// This toggles the container panel: it closes the panel if it already shows this container,
    /// and otherwise opens it for this one. Cursed containers stay shut.
    /// </summary>
    public void openContainer(ItemAttr ia)
    {
        if (ia.IsCursed)
        {
            SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg("呪いで使えない", 1.4f);
            return;
        }

        DngnMgr.Instance.usedUnknownItem(ia);
        if (cntnPnl.checkCntnItem(ia))
        {
            cntnPnl.closePnl();
        }
        else
        {
            cntnPnl.setPnl(ia);
        }
        updateInvBtns();
    }

    /// <summary>
    /// This opens the merge panel for the item and reserves the item, so it is labelled in the
    /// inventory and later deleted by removeBookItem. The identify and dispel openers below follow
    /// the same steps.
    /// </summary>
    public void openMergePnl(ItemAttr ia)
    {
        if (ia.IsCursed)
        {
            SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg("呪いで使えない", 1.4f);
            return;
        }

        DngnMgr.Instance.usedUnknownItem(ia);
        mergePnl.setPnl(ia, 3);
        addToBookItem(ia);
    }

    public void addToBookItem(ItemAttr ia)
    {
        bookItemList.Add(ia);
        updateInvBtns();
    }

    public bool IsBookItem(ItemAttr ia)
    {
        return bookItemList.Contains(ia);
    }

    public void clearBookItem()
    {
        bookItemList.Clear();
        updateInvBtns();
    }

    public void openIdentifyPnl(ItemAttr ia)
    {
        if (ia.IsCursed)
        {
            SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg("呪いで使えない", 1.4f);
            return;
        }

        DngnMgr.Instance.usedUnknownItem(ia);
        identifyPnl.setPnl(ia, 3);
        addToBookItem(ia);
    }

    public void openDispelPnl(ItemAttr ia)
    {
        if (ia.IsCursed)
        {
            SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg("呪いで使えない", 1.4f);
            return;
        }

        DngnMgr.Instance.usedUnknownItem(ia);
        dispelPnl.setPnl(ia, 3);
        addToBookItem(ia);
    }

    /// <summary>
    /// This is true only when none of the merge, identify or dispel panels is active; the container
    /// panel is not counted. Item use and opening these panels are refused while it is false.
    /// </summary>
    public bool canOpenItemPnl()
    {
        bool isPnlOpen = false;

        isPnlOpen |= mergePnl.gameObject.activeSelf;
        isPnlOpen |= identifyPnl.gameObject.activeSelf;
        isPnlOpen |= dispelPnl.gameObject.activeSelf;

        return !isPnlOpen;
    }

    public void updatePlayerInfo()
    {
        lvTMP.SetText(string.Format("Lv {0}", crntLv));
        // Slider clamps value to its current range, so the maximum is set before the value.
        // Otherwise a value above the old maximum would be cut down.
        expBar.maxValue = nextExp;
        expBar.value = crntExp;

        hpTMP.SetText(string.Format("{0}/{1}", chp, MHP));
        ViewMgr.Instance.changeUICol(IsDying);
        hpBar.maxValue = MHP;
        hpBar.value = chp;

        hngTMP.SetText(string.Format("{0}/{1}", cHunger, mHunger));
        hungerBar.value = cHunger;
        hungerBar.maxValue = mHunger;

        atkTMP.SetText(getPlayerAtk().ToString());
        defTMP.SetText(getPlayerDef().ToString());
    }

    public void addExp(int num)
    {
        crntExp += num;
        checkLvUp();
        updatePlayerInfo();
    }

    /// <summary>
    /// This recurses until the remaining EXP is below the threshold, so one gain can give several
    /// levels, each with its own alert. Example: level 1 with 0 EXP gaining 35 reaches level 2 with
    /// 25 left and 20 needed, then level 3 with 5 left and 40 needed.
    /// </summary>
    void checkLvUp()
    {
        if (crntExp >= nextExp)
        {
            crntLv++;
            SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg("Level up", 1.4f);
            crntExp -= nextExp;
            nextExp = calcNextExp(crntLv);
            checkLvUp();
        }
    }

    /// <summary>
    /// This is the EXP needed to leave level lv: 10, 20, 40 and 70 for levels 1 to 4. lv*lv - lv is
    /// always even, so the ceiling never has to round.
    /// </summary>
    int calcNextExp(int lv)
    {
        return Mathf.CeilToInt(0.5f * (lv * lv - lv + 2)) * 10;
    }

    /// <summary>
    /// Attack is the base plus one per level plus the worn weapon's attack. getPlayerDef applies
    /// the same rule with the shield.
    /// </summary>
    public int getPlayerAtk()
    {
        var tRslt = baseAtk + crntLv;

        if (crntWeapon != null)
        {
            tRslt += crntWeapon.getAtk();
        }

        return tRslt;
    }

    public int getPlayerDef()
    {
        var tRslt = baseDef + crntLv;

        if (crntShield != null)
        {
            tRslt += crntShield.getDef();
        }

        return tRslt;
    }

    public float getPlayerHitRate()
    {
        // A Hit mod replaces the base hit rate with 2.0 rather than adding to it.
        if (crntWeapon != null &&  crntWeapon.hasMod(ModType.Hit)) return 2.0f;
        return hit;
    }

    public float getPlayerCriRate()
    {
        // A Critical mod likewise replaces the base rate with a fixed 0.5.
        if (crntWeapon != null && crntWeapon.hasMod(ModType.Critical)) return 0.5f;
        return criRate;
    }

    public float getPlayerEvaRate()
    {
        // An Evade mod adds 0.2, so a base of 0.1 becomes 0.3.
        if(crntShield != null && crntShield.hasMod(ModType.Evade)) return eva + 0.2f; 
        return eva;
    }

    public float getPlayerCriDmgRate()
    {
        return criDmg;
    }

    /// <summary>
    /// Active mods come only from the weapon and passive mods only from the shield. Each call
    /// returns a new list.
    /// </summary>
    public List<ModType> getPlayerActiveMod()
    {
        var tRslt = new List<ModType>();

        if (crntWeapon != null)
        {
            tRslt.AddRange(crntWeapon.modList);
        }

        return tRslt;
    }

    public List<ModType> getPlayerPassiveMod()
    {
        var tRslt = new List<ModType>();

        if (crntShield != null)
        {
            tRslt.AddRange(crntShield.modList);
        }

        return tRslt;
    }

    /// <summary>
    /// Immunity zeroes the attack; otherwise evasion is rolled, and a hit that lands is reduced by
    /// defense through GameMgr.calcDmg. The same AtkAttr comes back with dmg set to the amount
    /// taken, and wasMissed set on a dodge. HP is clamped to 0..MHP, and reaching 0 calls
    /// DngnMgr.playerDied.
    /// </summary>
    public AtkAttr giveDmgToPlayer(AtkAttr atk)
    {
        // With immunity the method returns before the popup, the HUD refresh and the death check.
        if (isImmunity)
        {
            atk.dmg = 0;
            return atk;
        }

        // Random.value lies in [0,1], so an evasion rate of 0.3 dodges about 30% of attacks.
        if(Random.value < getPlayerEvaRate())
        {
            atk.dmg = 0;
            SingletonMonoBehaviour<ViewMgr>.Instance.showPopupOnPlayer("Evade");
            atk.wasMissed = true;
        }
        else
        {
            atk.dmg = GameMgr.calcDmg(atk.dmg, getPlayerDef());
            chp = Mathf.Clamp(chp - atk.dmg, 0, MHP);
            SingletonMonoBehaviour<ViewMgr>.Instance.showPopupOnPlayer(atk.dmg.ToString());
        }


        updatePlayerInfo();

        if (!IsAlive)
        {
            DngnMgr.Instance.playerDied();
        }

        return atk;
    }

    /// <summary>
    /// This damage skips immunity, evasion and defense. The sign is dropped, so -5 and 5 both take
    /// 5 HP. The return value is the amount before clamping.
    /// </summary>
    public int giveTrueDmgToPlayer(int num)
    {
        var tDmg = Mathf.Abs(num);
        chp = Mathf.Clamp(chp - tDmg, 0, MHP);
        SingletonMonoBehaviour<ViewMgr>.Instance.showPopupOnPlayer(tDmg.ToString());
        updatePlayerInfo();

        if (!IsAlive)
        {
            DngnMgr.Instance.playerDied();
        }

        return tDmg;
    }

    /// <summary>
    /// HP is clamped to 0..MHP, so overhealing is lost. The method neither refreshes the HUD nor
    /// checks for death.
    /// </summary>
    public void healPlayer(int num)
    {
        chp = Mathf.Clamp(chp + num, 0, MHP);
    }

    public void feedPlayer(int num)
    {
        cHunger = Mathf.Clamp(cHunger + num, 0, mHunger);
    }

    /// <summary>
    /// With food left, hunger drops by num (not below 0) and digestHeal HP is restored. With none
    /// left, 1 true damage is taken instead, which can kill.
    /// </summary>
    public void cnsmHunger(int num = 1)
    {
        if (cHunger > 0)
        {
            cHunger = Mathf.Clamp(cHunger - num, 0, mHunger);
            healPlayer(digestHeal);
        }
        else
        {
            giveTrueDmgToPlayer(1);
        }

        updatePlayerInfo();
    }

    public void applyPoisonToPlayer(int duration)
    {

    }

    public void applyParalysisToPlayer(int duration)
    {

    }

    public void applyBlindToPlayer(int duration)
    {

    }

    /// <summary>
    /// The total is clamped to 0..mGrassNum before DngnMgr.updateGrassNum is called.
    /// </summary>
    public void addGrassNum(int num = 1)
    {
        cGrassNum += num;
        cGrassNum = Mathf.Clamp(cGrassNum, 0, mGrassNum);
        SingletonMonoBehaviour<DngnMgr>.Instance.updateGrassNum();
    }

    public ItemAttr getDragItem()
    {
        if (cntnPnl.HasDragItem)
        {
            return cntnPnl.DragItem;
        }
        else
        {
            return DragItem;
        }
    }

    /// <summary>
    /// This counts living turns and ticks hunger every starveSpd turns: with 4, hunger ticks on
    /// turns 4, 8, 12 and so on. A dead player neither counts turns nor starves.
    /// </summary>
    public void nextTurn()
    {
        if (!IsAlive)
        {
            return;
        }

        crntStarve++;
        if (crntStarve >= starveSpd)
        {
            crntStarve = 0;
            cnsmHunger();
        }
    }

    #region// 所持金管理

    public void addMoney(int num)
    {
        moneyNum = GameMgr.tSumInt(moneyNum, num);
        updateMoneyNum();
    }

    public void addFreeStone(int num)
    {
        stoneNum[(int)StoneType.Free] = GameMgr.tSumInt(stoneNum[(int)StoneType.Free], num);
        updateStoneNum();
    }

    public void addPaidStone(int num)
    {
        stoneNum[(int)StoneType.Paid] = GameMgr.tSumInt(stoneNum[(int)StoneType.Paid], num);
        updateStoneNum();
    }

    /// <summary>
    /// Spending is refused when money is short, leaving it unchanged. Spending exactly the balance
    /// is allowed and leaves 0.
    /// </summary>
    public bool cnsmMoney(int num)
    {
        if(moneyNum < num)
        {
            return false;
        }
        moneyNum = GameMgr.tSumInt(moneyNum, -num);
        updateMoneyNum();
        return true;
    }

    public bool cnsmStone(int num)
    {
        // The check uses the sum of all stone kinds. Example: with 3 paid and 10 free, spending 5
        // leaves paid at 0 with 2 still owed, so free drops to 8.
        if(stoneNum.Sum() < num)
        {
            return false;
        }

        //使用優先度：有料 → 無料
        var tFreeNum = (int)StoneType.Free;
        var tPaidNum = (int)StoneType.Paid;
        if(stoneNum[tPaidNum] > 0)
        {
            if (num <= stoneNum[tPaidNum])
            {
                stoneNum[tPaidNum] -= num;
                num = 0;
            }
            else
            {
                num -= stoneNum[tPaidNum];
                stoneNum[tPaidNum] = 0;
            }
        }


        if(num > 0)
        {
            stoneNum[tFreeNum] -= num;
        }

        updateStoneNum();
        return true;
    }

    public void showMoneyTMP(bool isOn = true)
    {
        moneyTMP.gameObject.SetActive(isOn);
    }

    public void showStoneTMP(bool isOn = true)
    {
        stoneTMP.gameObject.SetActive(isOn);
    }

    public void updateMoneyNum()
    {
        moneyTMP.SetText("<sprite=9>" + moneyNum);
    }

    /// <summary>
    /// The free count is always shown. The paid count is added in brackets with a color tag only
    /// when it is above 0.
    /// </summary>
    public void updateStoneNum()
    {
        string tText = "<sprite=267>" + stoneNum[(int)StoneType.Free].ToString();
        if(stoneNum[(int)StoneType.Paid] > 0)
        {
            tText += " <#1EE370>[" + stoneNum[(int)StoneType.Paid] + "]";
        }
        stoneTMP.SetText(tText);
    }

    #endregion

    #region //インベントリ制御

    //アイテムを使われていないインベントリスロットの番号を返す
    int tGetEmptyInvSlot()
    {
        // An empty inventory returns slot 0 at once. Otherwise each used slot is marked in a
        // scratch array, and the lowest unmarked index is returned, or -1 when every slot is
        // taken. Example: items in slots 0, 1 and 3 give 2.
        if(itemList.Count <= 0)
        {
            return 0;
        }
        var tInvList = new int[invBtns.Count];

        for (int i = 0; i < itemList.Count; i++)
        {
            tInvList[itemList[i].getInvSlot()] = 1;
        }

        var tRtn = -1;
        for (int i = 0; i < tInvList.Length; i++)
        {
            if(tInvList[i] == 0)
            {
                tRtn = i;
                break;
            }
        }
        
        return tRtn;
    }

    //指定したスロットにアイテムがあるかどうか
    bool tSlotHasItem(int slot)
    {
        var tNum = itemList.Count(x => x.getInvSlot() == slot);
        return tNum > 0;
    }

    //指定したスロットのアイテムがコンテナかどうか
    bool tSlotItemIsCntn(int slot)
    {
        var tItem = itemList.Find(x => x.getInvSlot() == slot);
        if(tItem == null)
        {
            return false;
        }
        else
        {
            return tItem.itemType == ItemType.cntn;
        }
    }

    /// <summary>
    /// The cast expects the slot to hold a container, which the drop handler checks with
    /// tSlotItemIsCntn first. An empty slot gives null.
    /// </summary>
    CntnAttr tGetCntnInSlot(int slot)
    {
        return (CntnAttr)itemList.Find(x => x.getInvSlot() == slot);
    }

    //指定したスロットのアイテムを指定のスロットへ移動させる
    void tMoveSlotItemTo(int slotFrom, int slotTo)
    {
        // Only the first item found in slotFrom moves, and an empty slotFrom does nothing.
        var tItem = itemList.Find(x => x.getInvSlot() == slotFrom);
        if (tItem != null)
        {
            tItem.setInvSlot(slotTo);
        }
    }

    #endregion

    #region//インベントリドラック＆ドロップ操作

    /// <summary>
    /// A container-panel drag is handed back to cntnPnl. Otherwise the floating icon is destroyed
    /// and DragItem is cleared.
    /// </summary>
    public void dragDone()
    {
        if (cntnPnl.HasDragItem)
        {
            cntnPnl.dragDone();
        }
        else
        {
            SingletonMonoBehaviour<EntityMgr>.Instance.destroyDrgItem();
            DragItem = null;
        }
    }

    #endregion

    #region//Editor用

    /// <summary>
    /// This editor context-menu action fills invBtns through GameMgr.tSetAllChildToList from
    /// invBtnParent. The resulting list order is the slot numbering used everywhere else.
    /// </summary>
    [ContextMenu("ResetInspector")]
    public void resetInspector()
    {
        GameMgr.tSetAllChildToList<InvBtnCtrl>(invBtnParent, invBtns);
    }

    #endregion
}
