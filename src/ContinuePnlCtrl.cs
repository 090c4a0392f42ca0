/*
 * Yes/no prompt about resuming saved progress. Yes closes the panel, loads the continue data,
 * resumes the dungeon and hides the main menu; no closes the panel and deletes the continue data.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class ContinuePnlCtrl : MonoBehaviour
{
    [Tooltip("はいボタン"), SerializeField]
    public Button okBtn;
    [Tooltip("いいえボタン"), SerializeField]
    public Button ngBtn;

    // Start is called before the first frame update
    void Start()
    {
        //////////はいボタンへの契約//////////
        okBtn.OnClickAsObservable().Subscribe(x => {
            closePnl();
            // The saved data is loaded before continueDngn runs.
            SaveMgr.Instance.loadContinueData();
            DngnMgr.Instance.continueDngn();
            ViewMgr.Instance.showMainMenu(false);
        });
        //////////いいえボタンへの契約//////////
        ngBtn.OnClickAsObservable().Subscribe(x => {
            closePnl();
            SaveMgr.Instance.deleteContinueData();
        });
    }

    public void initPnl()
    {
        gameObject.SetActive(false);
    }
    public void setPnl()
    {
        gameObject.SetActive(true);
    }
    public void closePnl()
    {
        this.initPnl();
    }
}
