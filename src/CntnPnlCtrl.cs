/*
 * Shows the contents of one container item as a grid of slot buttons and handles clicks and
 * drag-and-drop on them. setPnl stores the container, enables as many buttons as its maxCntnSize
 * and redraws them through updateCntnBtns, while initPnl and closePnl clear it and deactivate the
 * panel. Dragging from a slot records DragItem and asks EntityMgr for a drag image. Dropping on a
 * slot either pulls an item in from the player inventory or swaps slot numbers inside the
 * container. hidePnl only makes the panel transparent and unclickable, so dragDone closes a hidden
 * panel once the drag ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class CntnPnlCtrl : MonoBehaviour
{
    [Tooltip("編成パネル全体のCanvasGroup"), SerializeField]
    public CanvasGroup thisCG;
    [Tooltip("インベントリボタンプレハブの親transform"), SerializeField]
    public Transform invBtnParent;
    [Tooltip("インベントリボタンリスト"), SerializeField]
    public List<InvBtnCtrl> invBtns;
    [Tooltip("編成パネル外イメージ"), SerializeField]
    public Image outsideImg;
    [Tooltip("編成パネル背景イメージ"), SerializeField]
    public Image bgImg;

    /// <summary>
    /// Null means no container is shown; the methods that read its item list return early in that
    /// case.
    /// </summary>
    private CntnAttr thisCntn;             //対象のアイテム
    public ItemAttr DragItem;                       //ドラッグから持ってきたもの

    /// <summary>
    /// True only while a container is set and the CanvasGroup takes raycasts, so a panel hidden by
    /// hidePnl counts as not opened.
    /// </summary>
    public bool IsOpened
    {
        get
        {
            return thisCntn != null && this.thisCG.blocksRaycasts == true;
        }
    }
    public bool HasDragItem
    {
        get
        {
            // An item whose itemType is none counts as not being dragged.
            return DragItem != null && DragItem.itemType != ItemType.none;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        //////////パネル外をクリックしたらパネルを閉じる//////////
        outsideImg.OnPointerClickAsObservable().Subscribe(x => {
            this.closePnl();
            // Each closing or hiding handler then asks PlayerMgr to redraw its own inventory
            // buttons.
            PlayerMgr.Instance.updateInvBtns();
        });
        //////////アイテムを持ったままパネル外に行ったら隠れる//////////
        outsideImg.OnPointerEnterAsObservable().Where(x => this.HasDragItem)
            .Subscribe(x => {
                // Leaving the panel while holding an item hides it instead of closing it, so the
                // drag goes on; dragDone closes the hidden panel when the drag ends.
                this.hidePnl();
                PlayerMgr.Instance.updateInvBtns();
            });

        //////////背景をクリックしたらパネルを閉じる//////////
        bgImg.OnPointerClickAsObservable().Subscribe(x => {
            this.closePnl();
            PlayerMgr.Instance.updateInvBtns();
        });

        //////////ボタンたちへの契約//////////
        for (int i = 0; i < invBtns.Count; i++)
        {
            // A per-iteration copy, so each lambda keeps its own slot number instead of the shared
            // loop variable, which would equal invBtns.Count by the time a handler runs.
            int index = i;
            //クリックしたときの処理
            invBtns[index].OnClick.Subscribe(x =>
            {
                // Consumables are used straight from the container, containers do nothing, and
                // equipment, meld, dispel and identify items only show a message.
                switch(invBtns[index].thisItem.itemType)
                {
                    case ItemType.csm:
                        PlayerMgr.Instance.useItem(invBtns[index].thisItem);
                        break;
                    case ItemType.eqp:
                        ViewMgr.Instance.showAlertMsg("装備するにはコンテナから出してください");
                        break;
                    case ItemType.cntn:
                        break;
                    case ItemType.meld:
                        ViewMgr.Instance.showAlertMsg("使用するにはコンテナから出してください");
                        break;
                    case ItemType.dispel:
                        ViewMgr.Instance.showAlertMsg("使用するにはコンテナから出してください");
                        break;
                    case ItemType.identify:
                        ViewMgr.Instance.showAlertMsg("使用するにはコンテナから出してください");
                        break;
                }
            });
            //ドラッグしたときの処理
            invBtns[index].OnBeginDragRx.Subscribe(x =>
            {
                // The drag image gets the item's sprite and name and starts at the pointer data x.
                EntityMgr.Instance.createDrgItem(invBtns[index].thisItem.SprID, invBtns[index].thisItem.getItemName(), x);
                DragItem = invBtns[index].thisItem;      //インベントリにあったアイテムを持つ
            });
            invBtns[index].OnDragRx.Subscribe(x =>
            {
                EntityMgr.Instance.moveDrgItem(x);
            });
            //ドロップしたときの処理
            invBtns[index].OnEndDragRx.Subscribe(x =>
            {
                Debug.Log("end drag");
                // Runs on every drag end, including after a drop handled by this panel.
                dragDone();
            });
            invBtns[index].OnDropRx.Subscribe(x =>
            {
                // The drop reads PlayerMgr's drag state, not this panel's DragItem.
                if (PlayerMgr.Instance.HasDragItem)
                {
                    var tItem = PlayerMgr.Instance.getDragItem();        //ドラッグしているアイテム

                    switch (tItem.invType)
                    {
                        case InvType.inv:
                            // The item goes into slot index; it leaves the player inventory only
                            // if the container accepted it, and PlayerMgr's drag is ended either
                            // way.
                            bool isAdd = thisCntn.addItemToCntn(tItem, index);
                            if(isAdd) { PlayerMgr.Instance.removeItemFromInv(tItem); }
                            PlayerMgr.Instance.dragDone();
                            break;
                        case InvType.cntn:
                            //すでにスロットに入ってる物があるか確認
                            if (tSlotHasItem(index))
                            {
                                // Swap: the item already in the target slot takes the dragged
                                // item's old slot. Example: dragging from slot 2 onto an occupied
                                // slot 5 moves the occupant to 2, then the next line puts the
                                // dragged item in 5.
                                tMoveSlotItemTo(index, DragItem.getInvSlot());
                            }
                            //自身をそのスロットに入れる
                            DragItem.setInvSlot(index, InvType.cntn);
                            this.dragDone();
                            break;
                    }

                    // Redraws after either case so the buttons match the new slot numbers.
                    this.updateCntnBtns();
                }
            });
        }
    }


    /// <summary>
    /// 初期化
    /// </summary>
    public void initPnl()
    {
        thisCntn = null;
        this.thisCG.alpha = 1;
        this.thisCG.blocksRaycasts = true;

        gameObject.SetActive(false);
    }
    /// <summary>
    /// 編成パネル初期化
    /// </summary>
    public void setPnl(ItemAttr ia)
    {
        // The cast throws if ia is not a CntnAttr.
        thisCntn = (CntnAttr)ia;

        //最大容量に応じてスロット数を決める
        for (int i = 0; i < invBtns.Count; i++)
        {
            // Example: maxCntnSize 4 with 8 buttons leaves buttons 0–3 active and 4–7 inactive.
            if (i < thisCntn.maxCntnSize) { invBtns[i].gameObject.SetActive(true); }
            else { invBtns[i].gameObject.SetActive(false); }
        }

        updateCntnBtns();
        gameObject.SetActive(true);
    }
    public void hidePnl()
    {
        this.thisCG.alpha = 0;
        this.thisCG.blocksRaycasts = false;
    }
    public void closePnl()
    {
        initPnl();
    }
    /// <summary>
    /// Blanks every button, then puts each item on the button whose index is its getInvSlot, so
    /// each slot number must lie inside invBtns. Items booked by PlayerMgr get their label
    /// overwritten to mark them as selected.
    /// </summary>
    public void updateCntnBtns()
    {
        if (thisCntn == null) { return; }

        //一旦ボタン全部を空きに設定
        for (int i = 0; i < invBtns.Count; i++) { invBtns[i].initBtn(); }

        for (int i = 0; i < thisCntn.itemList.Count; i++)
        {
            invBtns[thisCntn.itemList[i].getInvSlot()].setBtn(thisCntn.itemList[i]);
            if (PlayerMgr.Instance.IsBookItem(thisCntn.itemList[i]))
            {
                invBtns[thisCntn.itemList[i].getInvSlot()].overwriteULStr("選択中");
            }
        }
    }

    /// <summary>
    /// 指定したスロットにすでにアイテムが入っているか確認
    /// </summary>
    /// <param name="slot"></param>
    /// <returns></returns>
    bool tSlotHasItem(int slot)
    {
        if (thisCntn == null) { return false; }

        // Counts the items whose slot equals the given one; any count above zero means occupied.
        int tCount = 
            this.thisCntn.itemList.Count(x => x.getInvSlot() == slot);
        return tCount > 0;
    }
    /// <summary>
    /// 指定したスロットにあるアイテムを移動
    /// </summary>
    /// <param name="slotFrom"></param>
    /// <param name="slotTo"></param>
    void tMoveSlotItemTo(int slotFrom, int slotTo)
    {
        if (thisCntn == null) { return ; }

        //インベントリから、指定スロットにあるアイテム検索
        ItemAttr tItem =
            thisCntn.itemList.Find(x => x.getInvSlot() == slotFrom);
        if (tItem != null)
        {
            tItem.setInvSlot(slotTo, InvType.cntn);        //移動
        }
    }

    /// <summary>
    /// ドラッグ中のアイテムを持ってくる
    /// </summary>
    /// <returns></returns>
    public ItemAttr getDragItem() { return DragItem; }

    /// <summary>
    /// コンテナ内のインベントリから、対象のアイテムを削除、ボタンも更新する
    /// </summary>
    public void removeItemFromCntn(ItemAttr ia)
    {
        if (thisCntn == null) { return; }
        // Only removes ia when it is in the list; the buttons are redrawn either way.
        if (thisCntn.itemList.Contains(ia)) { thisCntn.itemList.Remove(ia); }

        updateCntnBtns();
    }


    /// <summary>
    /// ドラッグしているコンテナアイテムがこのインベントリであるかどうか確認
    /// </summary>
    /// <returns></returns>
    public bool checkCntnItem(ItemAttr ia)
    {
        // Reference comparison with the container being shown.
        return this.thisCntn == ia;
    }

    /// <summary>
    /// ドラッグ終了手続き
    /// </summary>
    public void dragDone()
    {
        // Removes the drag image and forgets the held item.
        EntityMgr.Instance.destroyDrgItem();
        DragItem = null;

        // A panel hidden during the drag is closed for good here.
        if(thisCG.blocksRaycasts == false)
        {
            this.closePnl();
        }
    }

    /// <summary>
    /// インスペクター利便性向上
    /// </summary>
    [ContextMenu("ResetInspector")]
    public void resetInspector()
    {
        // Passes invBtnParent and invBtns to GameMgr.tSetAllChildToList; run from the component's
        // context menu in the Inspector.
        GameMgr.tSetAllChildToList(invBtnParent, invBtns);
    }
}
