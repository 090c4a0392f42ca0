/*
 * Shows one character's image. It stays hidden until setBtn gives it a sprite, is tinted by unlock
 * state, and republishes every pointer click through the OnClick observable that panels subscribe
 * to.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

public class CharBtnCtrl : MonoBehaviour, IPointerClickHandler {
  public Image charImg;
  private Subject<Unit> onClickSbj = new Subject<Unit>();

  public void initBtn() {
    gameObject.SetActive(false);
  }

  public void setBtn(Sprite spr) {
    charImg.sprite = spr;

    gameObject.SetActive(true);
  }

  public void updateBtn(bool isUnlocked = false) {
    // The colour multiplies the sprite, so a locked character shows as a black silhouette.
    charImg.color = isUnlocked ? Color.white : Color.black;
  }

  public IObservable<Unit> OnClick {
    get { return onClickSbj; }
  }

  // ボタンが押された時の処理
  public void OnPointerClick(PointerEventData ped) {
    onClickSbj.OnNext(Unit.Default);
  }
}
