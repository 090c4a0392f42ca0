/*
 * Holds the image and text parts of one dungeon tile for TilePnlCtrl to fill. A pointer click or a
 * drop on the tile becomes its tileID, pushed through a UniRx subject, so a single subscriber can
 * tell which tile was hit.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One dungeon tile: its images and texts, and its click and drop forwarded with the tile's ID.
/// </summary>
public class TileBtnCtrl : MonoBehaviour, IPointerClickHandler, IDropHandler
{
    [Tooltip("地形イメージ"), SerializeField]
    public Image gndImg;
    [Tooltip("草イメージ"), SerializeField]
    public Image grassImg;
    [Tooltip("アイテムイメージ"), SerializeField]
    public Image itemImg;
    [Tooltip("敵イメージ"), SerializeField]
    public Image enemyImg;
    [Tooltip("敵の行動予告テキスト"), SerializeField]
    public TextMeshProUGUI enemyTMP;
    [Tooltip("敵の攻撃エフェクト"), SerializeField]
    public Image atkFxImg;
    [Tooltip("草刈りエフェクト"), SerializeField]
    public Image grassFxImg;
    [Tooltip("ポップアップテキスト"), SerializeField]
    public TextMeshProUGUI popupTMP;

    /// <summary>
    /// TilePnlCtrl.Start sets this to the tile's index in its list, and both subjects emit this
    /// value.
    /// </summary>
    public int tileID;
    private Subject<int> onClickSbj = new Subject<int>();
    private Subject<int> onDropSbj = new Subject<int>();

    public IObservable<int> OnClick { get { return onClickSbj; } }
    public IObservable<int> OnDropRx { get { return onDropSbj; } }

    /// <summary>
    /// 初期化
    /// </summary>
    public void initBtn()
    {
        // Only the ground, grass, item and enemy parts are reset here; the attack and grass
        // effects and the popup are hidden by ViewMgr's timers.
        gndImg.sprite = DBMgr.Instance.emptySpr;
        grassImg.gameObject.SetActive(false);
        itemImg.gameObject.SetActive(false);
        enemyImg.gameObject.SetActive(false);
        enemyTMP.SetText(string.Empty);
    }

    /// <summary>
    /// The event data is not passed on; subscribers get only the tile index.
    /// </summary>
    public void OnPointerClick(PointerEventData ped) { onClickSbj.OnNext(tileID); }
    public void OnDrop(PointerEventData ped) { onDropSbj.OnNext(tileID); }
}
