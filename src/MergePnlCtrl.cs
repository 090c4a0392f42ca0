using System;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Merge panel: the first equipment dropped onto the background is the base and further equipment
/// are materials; pressing merge adds the materials' mods to the base and uses up the meld item
/// and the materials.
/// </summary>
public class MergePnlCtrl : MonoBehaviour
{
    [Tooltip("説明テキスト"), SerializeField]
    public TextMeshProUGUI desTMP;
    [Tooltip("背景イメージ"), SerializeField]
    public Image bgImg;
    [Tooltip("合成するアイテムボタン"), SerializeField]
    public InvBtnCtrl crntItemBtn;
    [Tooltip("ベースアイテムボタン"), SerializeField]
    public InvBtnCtrl baseItemBtn;
    [Tooltip("素材アイテムボタン"), SerializeField]
    public List<InvBtnCtrl> materialBtns;
    [Tooltip("キャンセルボタン"), SerializeField]
    public Button cancelBtn;
    [Tooltip("合成ボタン"), SerializeField]
    public Button doBtn;
    [Space(10)]
    public int capacity = 3;
    public ItemAttr crntItem;
    public ItemAttr baseItem;
    public List<ItemAttr> materialList = new List<ItemAttr>();

    // Start is called before the first frame update
    void Start()
    {
        //////////背景上にアイテムを持ってきたら編成してもらえる//////////
        bgImg.OnPointerEnterAsObservable().Where(x => PlayerMgr.Instance.HasDragItem).Subscribe(x => { bgImg.color = Color.green; });
        bgImg.OnDropAsObservable().Subscribe(x => {
            setMergeItem();
            bgImg.color = Color.white;
        });
        bgImg.OnPointerExitAsObservable().Where(x => PlayerMgr.Instance.HasDragItem).Subscribe(x => { bgImg.color = Color.white; });

        ////////合成ボタンへの契約//////////
        cancelBtn.OnClickAsObservable().Subscribe(x =>
        {
            // Cancel releases the booked items and keeps the meld item.
            PlayerMgr.Instance.clearBookItem();
            closePnl();
        });
        doBtn.OnClickAsObservable().Subscribe(x =>
        {
            // Without a material there is nothing to merge: the meld item is kept and the panel
            // stays open.
            if (materialList.Count == 0)
            {
                ViewMgr.Instance.showAlertMsg("合成するアイテムがありません。");
                return;
            }

            doMerge();
            ViewMgr.Instance.showAlertMsg("合成しました");
            closePnl();
        });
    }


    /// <summary>
    /// 初期化
    /// </summary>
    public void initPnl()
    {
        crntItem = null;
        baseItem = null;
        capacity = 0;
        this.materialList.Clear();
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

        desTMP.SetText("ベースにする装備を入れてください");

        gameObject.SetActive(true);
    }
    public void closePnl()
    {
        initPnl();
    }
    /// <summary>
    /// 選択した装備をベース、その後は素材として登録
    /// </summary>
    public void setMergeItem()
    {
        //容量いっぱい？(ベース込み)
        if (materialList.Count + 1 >= capacity)
        {
            ViewMgr.Instance.showAlertMsg("Full");
            return;
        }

        if (PlayerMgr.Instance.HasDragItem)
        {
            var tItem = PlayerMgr.Instance.getDragItem();

            if (tItem.itemType != ItemType.eqp)
            {
                ViewMgr.Instance.showAlertMsg("装備品を入れてください");
                return;
            }

            //選ばれてないかどうか
            if (PlayerMgr.Instance.IsBookItem(tItem))
            {
                ViewMgr.Instance.showAlertMsg("すでに選択されています");
                return;
            }

            //最初の装備はベース、以降は素材
            if (baseItem == null)
            {
                baseItem = tItem;
            }
            else
            {
                this.materialList.Add(tItem);
            }

            PlayerMgr.Instance.addToBookItem(tItem);

            PlayerMgr.Instance.dragDone();
            this.updateBtns();
        }

        desTMP.SetText(baseItem == null ? "ベースにする装備を入れてください" : "素材にする装備を入れてください");
        if (materialList.Count + 1 >= capacity)
        {
            desTMP.SetText("合成ボタンを押してください");
        }
    }
    public void updateBtns()
    {
        if (baseItem != null)
        {
            baseItemBtn.setBtn(baseItem);
        }
        else
        {
            baseItemBtn.initBtn();
        }

        for (int i = 0; i < materialBtns.Count; i++)
        {
            if (i < materialList.Count)
            {
                materialBtns[i].setBtn(materialList[i]);
                materialBtns[i].gameObject.SetActive(true);
            }
            else
            {
                materialBtns[i].initBtn();
                materialBtns[i].gameObject.SetActive(false);
            }
        }
    }
    public void doMerge()
    {
        for (int i = 0; i < materialList.Count; i++)
        {
            for (int a = 0; a < materialList[i].modList.Count; a++)
            {
                baseItem.addMod(materialList[i].modList[a]);
            }
        }

        // The base stays: only the meld item and the materials are booked when the booked items
        // are used up.
        PlayerMgr.Instance.clearBookItem();
        PlayerMgr.Instance.addToBookItem(crntItem);
        materialList.ForEach(x => PlayerMgr.Instance.addToBookItem(x));
        PlayerMgr.Instance.removeBookItem();
    }
}
