/*
 * Drives the character-selection panel. The current-character button and the change button both
 * open the selection view, which reloads the saved character and refreshes each button's lock
 * tint. Clicking an unlocked character previews it and records its list index in crntCharID. OK
 * writes that index back to PlayerMgr and closes the view, putting the chosen sprite on the
 * current button. The order of allCharBtns must match character IDs, because the list index is
 * used as the ID throughout.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;
using System.Collections.Generic;
using System.Linq;

public class CharSelPnlCtrl : MonoBehaviour {
  public CharBtnCtrl crntCharBtn;
  public List<CharBtnCtrl> allCharBtns = new List<CharBtnCtrl>();
  public GameObject bgImg;
  public ActorImgCtrl charImg;
  public TextMeshProUGUI charTMP;
  public Transform allCharBtnParent;
  public Button okBtn;

  public Button charChangeBtn;

  private int crntCharID;

  private void Start() {
    crntCharBtn.OnClick.Subscribe(x => {
      showSelectPnl();
    });

    charChangeBtn.OnClickAsObservable().Subscribe(x => {
      showSelectPnl();
    });

    for (int i = 0; i < allCharBtns.Count; i++) {
      // The loop index is copied so that each subscription captures its own value rather than the
      // shared loop variable.
      int temp = i;
      allCharBtns[temp].OnClick.Subscribe(x => {
        // Clicking the character already being previewed does nothing, which avoids reloading the
        // same sprites.
        if (crntCharID == temp) { return; }

        if (PlayerMgr.Instance.charIsUnlocked(temp)) {
          crntCharID = temp;
          charImg.setSpr(DBMgr.Instance.getCharSprArray(temp).ToList());
          
          charTMP.SetText(string.Format("{0}\n{1}", 
            Google2u.CharData.Instance.Rows[temp]._name[GameMgr.Instance.getLangIndex()],
            Google2u.CharData.Instance.Rows[temp]._des[GameMgr.Instance.getLangIndex()]));
        } else {
          ViewMgr.Instance.showAlertMsg("使用できません。", 1.4f);
        }
      });
    }

    okBtn.OnClickAsObservable().Subscribe(x => {
      PlayerMgr.Instance.setCrntCharID(crntCharID);
      hideSelectPnl();
    });
  }

  public void initPnl() {
    bgImg.SetActive(false);
    gameObject.SetActive(false);
  }

  public void setPnl() {
    gameObject.SetActive(true);
  }

  public void closePnl() {
    initPnl();
  }

  public void showSelectPnl() {
    bgImg.SetActive(true);
    crntCharBtn.initBtn();
    charChangeBtn.gameObject.SetActive(false);
    // Any unconfirmed preview from an earlier visit is discarded, so reopening always starts from
    // the saved character.
    crntCharID = PlayerMgr.Instance.getCrntCharID();
    charImg.setSpr(DBMgr.Instance.getCharSprArray(PlayerMgr.Instance.getCrntCharID()).ToList());

    for (int a = 0; a < allCharBtns.Count; a++) {
      allCharBtns[a].updateBtn(PlayerMgr.Instance.charIsUnlocked(a));
    }
  }

  public void hideSelectPnl() {
    bgImg.SetActive(false);
    crntCharBtn.setBtn(DBMgr.Instance.getCharSprArray(crntCharID)[1]);
    charChangeBtn.gameObject.SetActive(true);
  }

  [ContextMenu("ResetInspector")]
  public void resetInspector() {
    GameMgr.tSetAllChildToList(allCharBtnParent, allCharBtns);

    for (int a = 0; a < allCharBtns.Count; a++) {
      allCharBtns[a].setBtn(DBMgr.Instance.getCharSprArray(a)[1]);
    }
  }
}
