/*
 * Equipment slot button. setBtn shows the item's sprite, an equipped marker, and its durability
 * and spec text, while initBtn blanks all of them. Pointer enter, exit and click are forwarded
 * through subjects exposed as OnClick, OnEnter and OnExit, but only while an item is set, so an
 * empty slot raises no events.
 */
using System;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EqpBtnCtrl : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [Tooltip("装備中アイコン"), SerializeField]
    public Image eqpedImg;
    [Tooltip("装備アイコン"), SerializeField]
    public Image eqpImg;
    [Tooltip("右上テキスト"), SerializeField]
    public TextMeshProUGUI URTMP;
    [Tooltip("左下テキスト"), SerializeField]
    public TextMeshProUGUI LLTMP;

    /// <summary>
    /// Null after initBtn; each pointer handler checks it.
    /// </summary>
    private ItemAttr crntEqp;
    private Subject<Unit> onClickSbj = new Subject<Unit>();
    private Subject<Unit> onEnterSbj = new Subject<Unit>();
    private Subject<Unit> onExitSbj = new Subject<Unit>();


    /// <summary>
    /// 初期化
    /// </summary>
    public void initBtn()
    {
        crntEqp = null;

        eqpedImg.gameObject.SetActive(false);

        eqpImg.sprite = DBMgr.Instance.emptySpr;

        URTMP.SetText(string.Empty);
        LLTMP.SetText(string.Empty);
    }
    public void setBtn(ItemAttr ia)
    {
        crntEqp = ia;

        // The equipped marker is visible only when the item is equipped.
        eqpedImg.gameObject.SetActive(crntEqp.IsEquiped);

        eqpImg.sprite = DBMgr.Instance.getAssetSpr(crntEqp.SprID);

        URTMP.SetText(crntEqp.getDurabilityStr());
        LLTMP.SetText(crntEqp.getSpecStr());
    }


    public IObservable<Unit> OnClick { get { return onClickSbj; } }
    public IObservable<Unit> OnEnter { get { return onEnterSbj; } }
    public IObservable<Unit> OnExit { get { return onExitSbj; } }
    public void OnPointerEnter(PointerEventData ped) { if (crntEqp != null) { onEnterSbj.OnNext(Unit.Default); } }
    public void OnPointerExit(PointerEventData ped) { if (crntEqp != null) { onExitSbj.OnNext(Unit.Default); } }
    public void OnPointerClick(PointerEventData ped) { if (crntEqp != null) { onClickSbj.OnNext(Unit.Default); } }
}
