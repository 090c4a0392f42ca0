/*
 * Panel for using an identify item. setPnl shows the item being used and sets how many unknown
 * items it takes. Items dragged from the player and dropped on the background are collected in
 * unknownItemList up to that capacity and booked in PlayerMgr so they cannot be added twice. The
 * identify button marks each one known, reports non-equipment items to DngnMgr, removes the used
 * item and clears the bookings, while cancel only clears the bookings. Both close through initPnl,
 * which resets the state.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IdentifyPnlCtrl : MonoBehaviour
{
    [Tooltip("説明テキスト"), SerializeField]
    public TextMeshProUGUI desTMP;
    [Tooltip("背景イメージ"), SerializeField]
    public Image bgImg;
    [Tooltip("鑑定するアイテムボタン"), SerializeField]
    public InvBtnCtrl identifyItemBtn;
    [Tooltip("不明アイテムボタン"), SerializeField]
    public List<InvBtnCtrl> unknownBtns;
    [Tooltip("キャンセルボタン"), SerializeField]
    public Button cancelBtn;
    [Tooltip("鑑定ボタン"), SerializeField]
    public Button doIdentifyBtn;
    [Space(10)]
    public int capacity = 3;
    public ItemAttr identifyItem;
    public List<ItemAttr> unknownItemList = new List<ItemAttr>();

    // Start is called before the first frame update
    void Start()
    {
        //////////背景上にアイテムを持ってきたら編成してもらえる//////////
        bgImg.OnPointerEnterAsObservable().Where(x => PlayerMgr.Instance.HasDragItem).Subscribe(x => { bgImg.color = Color.green; });
        // The drop is not filtered here; setUnknownItem checks the drag state itself.
        bgImg.OnDropAsObservable().Subscribe(x => {
            setUnknownItem();
            bgImg.color = Color.white;
        });
        bgImg.OnPointerExitAsObservable().Where(x => PlayerMgr.Instance.HasDragItem).Subscribe(x => { bgImg.color = Color.white; });

        ////////鑑定ボタンへの契約//////////
        cancelBtn.OnClickAsObservable().Subscribe(x =>
        {
            PlayerMgr.Instance.clearBookItem();
            closePnl();
        });
        doIdentifyBtn.OnClickAsObservable().Subscribe(x =>
        {
            // With nothing selected a message is shown and the panel stays open.
            if(unknownItemList.Count == 0)
            {
                ViewMgr.Instance.showAlertMsg("鑑定するアイテムがありません。");
                return;
            }

            doIdentify();
            ViewMgr.Instance.showAlertMsg("鑑定しました");
            closePnl();
        });
    }


    /// <summary>
    /// 初期化
    /// </summary>
    public void initPnl()
    {
        identifyItem = null;
        capacity = 0;
        this.unknownItemList.Clear();
        this.updateBtns();
        this.identifyItemBtn.initBtn();

        desTMP.SetText(string.Empty);

        gameObject.SetActive(false);
    }
    /// <summary>
    /// 編成パネル初期化
    /// </summary>
    public void setPnl(ItemAttr identifyItem, int cap)
    {
        this.identifyItem = identifyItem;
        this.capacity = cap;

        identifyItemBtn.setBtn(identifyItem);
        this.updateBtns();

        desTMP.SetText("鑑定するアイテムを入れてください");

        gameObject.SetActive(true);
    }
    public void closePnl()
    {
        initPnl();
    }
    /// <summary>
    /// 選択したアイテムを調べるアイテムのリストに登録
    /// </summary>
    public void setUnknownItem()
    {
        //容量いっぱい？
        if (unknownItemList.Count >= capacity)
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
                return ;
            }

            //リストに登録
            this.unknownItemList.Add(tItem);


            //ボタンを押さないほうのリストに登録
            PlayerMgr.Instance.addToBookItem(tItem);

            PlayerMgr.Instance.dragDone();
            this.updateBtns();
        }

        // Example: with capacity 3, the prompt changes when the third item is added.
        if(unknownItemList.Count >= capacity)
        {
            desTMP.SetText("鑑定ボタンを押してください");
        }
    }
    public void updateBtns()
    {
        // Button i shows item i; spare buttons are blanked and hidden.
        for (int i = 0; i < unknownBtns.Count; i++)
        {
            if (i < unknownItemList.Count)
            {
                unknownBtns[i].setBtn(unknownItemList[i]);
                unknownBtns[i].gameObject.SetActive(true);
            }
            else
            {
                unknownBtns[i].initBtn();
                unknownBtns[i].gameObject.SetActive(false);
            }
        }
    }
    public void doIdentify()
    {
        for (int i = 0; i < unknownItemList.Count; i++)
        {
            unknownItemList[i].IsUnknown = false;
            // Equipment is only marked known on the item itself; any other type also has its
            // uidNum passed to DngnMgr.identifyItem.
            if (unknownItemList[i].itemType != ItemType.eqp) DngnMgr.Instance.identifyItem(unknownItemList[i].uidNum);
        }

        // The identify item is used up only after every target has been handled.
        PlayerMgr.Instance.findAndRemove(identifyItem);
        PlayerMgr.Instance.clearBookItem();
    }
}
