/*
 * Drives one item slot. setBtn fills the icon, equipped marker and texts from an ItemAttr, and
 * initBtn resets them to an empty slot. Unity pointer callbacks are republished as UniRx streams
 * for the owning UI to subscribe to. thisItem is the state these share, and it decides which
 * callbacks get forwarded, so a slot with no item ignores clicks and drags.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One inventory or container slot. Click and drags are forwarded only while an item is set; a
/// drop is forwarded also onto an empty slot.
/// </summary>
public class InvBtnCtrl : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
{
    [Tooltip("装備中アイコン"), SerializeField]
    public Image eqpedImg;
    [Tooltip("アイテムアイコン"), SerializeField]
    public Image itemImg;
    [Tooltip("左上テキスト"), SerializeField]
    public TextMeshProUGUI ULTMP;
    [Tooltip("アイテム名テキスト"), SerializeField]
    public TextMeshProUGUI nameTMP;

    public ItemAttr thisItem;
    private Subject<Unit> onClickSbj = new Subject<Unit>();
    private Subject<PointerEventData> onBeginDragSbj = new Subject<PointerEventData>();
    private Subject<PointerEventData> onDragSbj = new Subject<PointerEventData>();
    private Subject<PointerEventData> onEndDragSbj = new Subject<PointerEventData>();
    private Subject<PointerEventData> onDropSbj = new Subject<PointerEventData>();

    /// <summary>
    /// 初期化
    /// </summary>
    public void initBtn()
    {
        thisItem = null;

        eqpedImg.gameObject.SetActive(false);
        // Swaps in DBMgr's emptySpr so that the previous item's icon does not linger.
        itemImg.sprite = DBMgr.Instance.emptySpr;

        ULTMP.SetText(string.Empty);
        nameTMP.SetText(string.Empty);
    }
    public void setBtn(ItemAttr ia)
    {
        // ia is read right after this line, so passing null throws instead of clearing the slot;
        // initBtn is the way to empty it.
        thisItem = ia;

        eqpedImg.gameObject.SetActive(thisItem.IsEquiped);
        itemImg.sprite = DBMgr.Instance.getAssetSpr(thisItem.SprID);

        // Equipment shows its attack or defence; other items show nothing here.
        ULTMP.SetText(thisItem.itemType == ItemType.eqp && !thisItem.IsUnknown ? thisItem.getSpecStr() : string.Empty);
        nameTMP.SetText(thisItem.getItemName());
    }
    /// <summary>
    /// The text set here lasts only until the next setBtn or initBtn rewrites the corner.
    /// </summary>
    public void overwriteULStr(string str)
    {
        ULTMP.SetText(str);
    }

    /// <summary>
    /// The subjects are handed out only as IObservable, so subscribers can listen but cannot push
    /// events.
    /// </summary>
    public IObservable<Unit> OnClick { get { return onClickSbj; } }
    public IObservable<PointerEventData> OnBeginDragRx { get { return onBeginDragSbj; } }
    public IObservable<PointerEventData> OnDragRx { get { return onDragSbj; } }
    public IObservable<PointerEventData> OnEndDragRx { get { return onEndDragSbj; } }
    public IObservable<PointerEventData> OnDropRx { get { return onDropSbj; } }

    public void OnPointerClick(PointerEventData ped) { if (thisItem != null) { onClickSbj.OnNext(Unit.Default); } }
    public void OnBeginDrag(PointerEventData ped) { if (thisItem != null) { onBeginDragSbj.OnNext(ped); } }
    public void OnDrag(PointerEventData ped) { if (thisItem != null) { onDragSbj.OnNext(ped); } }
    public void OnEndDrag(PointerEventData ped) { if (thisItem != null) { onEndDragSbj.OnNext(ped); } }
    /// <summary>
    /// Unity calls this on the slot under the pointer when a drag ends, so ped.pointerDrag is the
    /// dragged object, not this slot.
    /// </summary>
    public void OnDrop(PointerEventData ped) { onDropSbj.OnNext(ped); }
}
