/*
 * Panel for using a dispel item. setPnl shows the item being used and sets how many targets it
 * takes. Items dragged from the player and dropped on the background are collected in
 * targetItemList up to that capacity and booked in PlayerMgr so they cannot be added twice. The
 * dispel button lifts the curse on each target, removes the used item and clears the bookings,
 * while cancel only clears the bookings. Both close through initPnl, which resets the state.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DispelPnlCtrl : MonoBehaviour
{
    [Tooltip("説明テキスト"), SerializeField]
    public TextMeshProUGUI desTMP;
    [Tooltip("背景イメージ"), SerializeField]
    public Image bgImg;
    [Tooltip("解呪するアイテムボタン"), SerializeField]
    public InvBtnCtrl crntItemBtn;
    [Tooltip("対象アイテムボタン"), SerializeField]
    public List<InvBtnCtrl> targetItemBtns;
    [Tooltip("キャンセルボタン"), SerializeField]
    public Button cancelBtn;
    [Tooltip("解呪ボタン"), SerializeField]
    public Button doBtn;
    [Space(10)]
    public int capacity = 3;
    public ItemAttr crntItem;
    public List<ItemAttr> targetItemList = new List<ItemAttr>();

    // Start is called before the first frame update
    void Start()
    {
        //////////背景上にアイテムを持ってきたら編成してもらえる//////////
        bgImg.OnPointerEnterAsObservable().Where(x => PlayerMgr.Instance.HasDragItem).Subscribe(x => { bgImg.color = Color.green; });
        // The drop is not filtered here; setTargetItem checks the drag state itself.
        bgImg.OnDropAsObservable().Subscribe(x => {
            setTargetItem();
            bgImg.color = Color.white;
        });
        bgImg.OnPointerExitAsObservable().Where(x => PlayerMgr.Instance.HasDragItem).Subscribe(x => { bgImg.color = Color.white; });

        ////////解呪ボタンへの契約//////////
        cancelBtn.OnClickAsObservable().Subscribe(x =>
        {
            PlayerMgr.Instance.clearBookItem();
            closePnl();
        });
        doBtn.OnClickAsObservable().Subscribe(x =>
        {
            // With no targets a message is shown and the panel stays open.
            if (targetItemList.Count == 0)
            {
                ViewMgr.Instance.showAlertMsg("解呪するアイテムがありません。");
                return;
            }

            doDispel();
            ViewMgr.Instance.showAlertMsg("解呪しました");
            closePnl();
        });
    }


    /// <summary>
    /// 初期化
    /// </summary>
    public void initPnl()
    {
        crntItem = null;
        capacity = 0;
        this.targetItemList.Clear();
        this.updateBtns();
        this.crntItemBtn.initBtn();

        desTMP.SetText(string.Empty);

        gameObject.SetActive(false);
    }
    /// <summary>
    /// 編成パネル初期化
    /// </summary>
    public void setPnl(ItemAttr ia, int cap)
    {
        crntItem = ia;
        this.capacity = cap;

        crntItemBtn.setBtn(ia);
        this.updateBtns();

        desTMP.SetText("呪いを解きたいアイテムを入れてください");

        gameObject.SetActive(true);
    }
    public void closePnl()
    {
        initPnl();
    }
    /// <summary>
    /// 選択したアイテムを調べるアイテムのリストに登録
    /// </summary>
    public void setTargetItem()
    {
        //容量いっぱい？
        if (targetItemList.Count >= capacity)
        {
            ViewMgr.Instance.showAlertMsg("Full");
            return;
        }

        if (PlayerMgr.Instance.HasDragItem)
        {
            var tItem = PlayerMgr.Instance.getDragItem();

            //選ばれてないかどうか
            if (PlayerMgr.Instance.IsBookItem(tItem))
            {
                ViewMgr.Instance.showAlertMsg("すでに選択されています");
                return;
            }

            //リストに登録
            this.targetItemList.Add(tItem);

            //ボタンを押さないほうのリストに登録
            PlayerMgr.Instance.addToBookItem(tItem);

            PlayerMgr.Instance.dragDone();
            this.updateBtns();
        }

        // Example: with capacity 3, the prompt changes when the third item is added.
        if (targetItemList.Count >= capacity)
        {
            desTMP.SetText("解呪ボタンを押してください");
        }
    }
    public void updateBtns()
    {
        // Button i shows item i; spare buttons are blanked and hidden.
        for (int i = 0; i < targetItemBtns.Count; i++)
        {
            if (i < targetItemList.Count)
            {
                targetItemBtns[i].setBtn(targetItemList[i]);
                targetItemBtns[i].gameObject.SetActive(true);
            }
            else
            {
                targetItemBtns[i].initBtn();
                targetItemBtns[i].gameObject.SetActive(false);
            }
        }
    }
    public void doDispel()
    {
        for (int i = 0; i < targetItemList.Count; i++)
        {
            targetItemList[i].IsCursed = false;
        }

        // The dispel item is used up only after every target has been changed.
        PlayerMgr.Instance.findAndRemove(crntItem);
        PlayerMgr.Instance.clearBookItem();
    }
}
