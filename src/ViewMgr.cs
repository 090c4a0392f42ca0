/*
 * Holds every UI reference of the scene and, in Awake, copies the dungeon and player ones into
 * DngnMgr and PlayerMgr, so those managers draw through the fields set here. Start wires the menu
 * buttons, hides the messages and sub-panels, and opens the main menu. Timed messages, popups and
 * effects share one timer table that Update counts down each frame to deactivate them. Log lines
 * wait in a queue and are shown once per frame, except forced and overwriting lines, which are
 * shown at once.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dungeon's and the menus' UI: messages, the log, popups, the main menu, the player menu,
/// the result and the how-to-play panel. In Awake it hands the UI references of the scene to
/// DngnMgr and PlayerMgr.
/// </summary>
public class ViewMgr : SingletonMonoBehaviour<ViewMgr>
{
    // DngnMgr
    [SerializeField] public GameObject dngnTiles;
    [SerializeField] public GameObject dngnUIs;
    [SerializeField] public TilePnlCtrl tilePnl;
    [SerializeField] public TextMeshProUGUI floorTMP;
    [SerializeField] public TextMeshProUGUI turnTMP;
    [SerializeField] public TextMeshProUGUI grassTMP;

    // PlayerMgr
    [SerializeField] public TextMeshProUGUI moneyTMP;
    [SerializeField] public TextMeshProUGUI stoneTMP;
    [SerializeField] public ActorImgCtrl charImg;
    [SerializeField] public TextMeshProUGUI lvTMP;
    [SerializeField] public TextMeshProUGUI hpTMP;
    [SerializeField] public TextMeshProUGUI hngTMP;
    [SerializeField] public TextMeshProUGUI atkTMP;
    [SerializeField] public TextMeshProUGUI defTMP;
    [SerializeField] public Slider expBar;
    [SerializeField] public Slider hpBar;
    [SerializeField] public Slider hungerBar;
    [SerializeField] public Button playerMenuBtn;
    [SerializeField] public WaitBtnCtrl waitBtn;
    [SerializeField] public Transform invBtnParent;
    [SerializeField] public List<InvBtnCtrl> invBtns = new List<InvBtnCtrl>();
    [SerializeField] public CntnPnlCtrl cntnPnl;
    [SerializeField] public MergePnlCtrl mergePnl;
    [SerializeField] public IdentifyPnlCtrl identifyPnl;
    [SerializeField] public DispelPnlCtrl dispelPnl;

    // メッセージ
    [Tooltip("警告メッセージ"), SerializeField] public TextMeshProUGUI alertTMP;
    [Tooltip("階層メッセージ"), SerializeField] public TextMeshProUGUI floorMsgTMP;
    [Tooltip("コンボメッセージ"), SerializeField] public TextMeshProUGUI comboTMP;
    [Tooltip("ログ"), SerializeField] public TextMeshProUGUI logTMP;
    [Tooltip("アイテム情報"), SerializeField] public TextMeshProUGUI itemInfoTMP;
    [Tooltip("プレイヤー上のポップアップ"), SerializeField] public TextMeshProUGUI playerPopupTMP;
    [Tooltip("満腹度上のポップアップ"), SerializeField] public TextMeshProUGUI hungerPopupTMP;
    [Tooltip("瀕死時に色が変わるUI背景"), SerializeField] public Image uiBgImg;
    [Tooltip("ログの行数")] public int logLineNum = 5;
    [Tooltip("ポップアップの表示時間")] public float popupTime = 0.6f;

    // メニュー
    [SerializeField] public GameObject mainMenuPnl;
    [SerializeField] public List<Button> dngnBtns = new List<Button>();
    [SerializeField] public List<TextMeshProUGUI> dngnTMPs = new List<TextMeshProUGUI>();
    [SerializeField] public CharSelPnlCtrl charSelPnl;
    [SerializeField] public GameObject playerMenuPnl;
    [SerializeField] public Button giveUpBtn;
    [SerializeField] public Button closeMenuBtn;
    [SerializeField] public GameObject resultPnl;
    [SerializeField] public TextMeshProUGUI resultTMP;
    [SerializeField] public Button backBtn;
    [SerializeField] public Image howToPlayImg;

    public Color normalUICol = Color.white;
    public Color dyingUICol = Color.red;

    /// <summary>
    /// logLines holds what is on screen, oldest first; logQueue holds lines not shown yet.
    /// </summary>
    private List<string> logLines = new List<string>();
    private List<string> logQueue = new List<string>();
    /// <summary>
    /// This maps each shown object to the seconds left before Update hides it.
    /// </summary>
    private Dictionary<GameObject, float> hideTimes = new Dictionary<GameObject, float>();

    /// <summary>
    /// Awake runs before any Start in the loaded scene, so DngnMgr and PlayerMgr already have these
    /// references when their own Start runs.
    /// </summary>
    void Awake()
    {
        var tDngn = DngnMgr.Instance;
        tDngn.DngnTiles = dngnTiles;
        tDngn.DngnUIs = dngnUIs;
        tDngn.tilePnl = tilePnl;
        tDngn.floorTMP = floorTMP;
        tDngn.turnTMP = turnTMP;
        tDngn.grassTMP = grassTMP;

        var tPlayer = PlayerMgr.Instance;
        tPlayer.moneyTMP = moneyTMP;
        tPlayer.stoneTMP = stoneTMP;
        tPlayer.charImg = charImg;
        tPlayer.lvTMP = lvTMP;
        tPlayer.hpTMP = hpTMP;
        tPlayer.hngTMP = hngTMP;
        tPlayer.atkTMP = atkTMP;
        tPlayer.defTMP = defTMP;
        tPlayer.expBar = expBar;
        tPlayer.hpBar = hpBar;
        tPlayer.hungerBar = hungerBar;
        tPlayer.playerMenuBtn = playerMenuBtn;
        tPlayer.waitBtn = waitBtn;
        tPlayer.invBtnParent = invBtnParent;
        tPlayer.invBtns = invBtns;
        tPlayer.cntnPnl = cntnPnl;
        tPlayer.mergePnl = mergePnl;
        tPlayer.identifyPnl = identifyPnl;
        tPlayer.dispelPnl = dispelPnl;
    }

    void Start()
    {
        for (int i = 0; i < dngnBtns.Count; i++)
        {
            // The loop variable is copied because the lambdas would otherwise share one variable
            // and all see its final value, dngnBtns.Count, instead of their own index.
            int tDngnID = i;
            dngnBtns[i].OnClickAsObservable().Subscribe(x =>
            {
                if (!DngnMgr.Instance.dngnIsUnlocked(tDngnID))
                {
                    // A locked dungeon gives only an alert; the main menu stays open and no run
                    // starts.
                    showAlertMsg("まだ解放されていません", 1.4f);
                    return;
                }
                showMainMenu(false);
                DngnMgr.Instance.startDngn(tDngnID);
            });
        }
        giveUpBtn.OnClickAsObservable().Subscribe(x =>
        {
            playerMenuPnl.SetActive(false);
            DngnMgr.Instance.playerGiveUp();
        });
        closeMenuBtn.OnClickAsObservable().Subscribe(x => playerMenuPnl.SetActive(false));
        backBtn.OnClickAsObservable().Subscribe(x =>
        {
            resultPnl.SetActive(false);
            DngnMgr.Instance.backToMainMenu();
        });
        howToPlayImg.OnPointerClickAsObservable().Subscribe(x => howToPlayImg.gameObject.SetActive(false));

        //最初はメインメニューだけを表示
        new[] { alertTMP, floorMsgTMP, comboTMP, playerPopupTMP, hungerPopupTMP }.ToList().ForEach(x => x.gameObject.SetActive(false));
        new[] { playerMenuPnl, resultPnl, howToPlayImg.gameObject }.ToList().ForEach(x => x.SetActive(false));
        cntnPnl.initPnl();
        mergePnl.initPnl();
        identifyPnl.initPnl();
        dispelPnl.initPnl();
        DngnMgr.Instance.showDngnUIs(false);
        setMainMenu();
        showMainMenu(true);
    }

    void Update()
    {
        // Lines logged during the frame are shown at its end.
        if (logQueue.Count > 0)
        {
            logQueue.ForEach(x => tAddLogLine(x));
            logQueue.Clear();
            tUpdateLog();
        }

        // The keys are copied to a list first, because a Dictionary cannot be changed while it is
        // being enumerated, and entries are removed in the loop.
        foreach (var tObj in hideTimes.Keys.ToList())
        {
            // For example, a popup shown for 0.6 seconds at 60 frames per second is hidden after
            // about 36 frames.
            hideTimes[tObj] -= Time.deltaTime;
            if (hideTimes[tObj] <= 0)
            {
                hideTimes.Remove(tObj);
                tObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the object and hides it again after time seconds.
    /// </summary>
    public void tShowForTime(GameObject obj, float time)
    {
        obj.SetActive(true);
        // Assigning the time replaces any earlier timer, so showing the same object again restarts
        // its countdown instead of hiding it early.
        hideTimes[obj] = time;
    }

    void tShowMsg(TextMeshProUGUI tmp, string msg, float time)
    {
        tmp.SetText(msg);
        tShowForTime(tmp.gameObject, time);
    }

    #region メッセージ

    public void showAlertMsg(string msg, float time = 1.4f)
    {
        tShowMsg(alertTMP, msg, time);
    }

    public void showFloorMsg(string msg, float time)
    {
        tShowMsg(floorMsgTMP, msg, time);
    }

    public void showComboMsg(int combo, float time)
    {
        // For example, a combo of 3 shows "3 Combo!".
        tShowMsg(comboTMP, combo + " Combo!", time);
    }

    public void showPopupOnDngnTile(int tileID, string msg)
    {
        // Each tile has its own popup text, so popups on different tiles time out on their own.
        tShowMsg(tilePnl.tileBtns[tileID].popupTMP, msg, popupTime);
    }

    public void showPopupOnPlayer(string msg)
    {
        tShowMsg(playerPopupTMP, msg, popupTime);
    }

    public void showPopupOnHunger(string msg)
    {
        tShowMsg(hungerPopupTMP, msg, popupTime);
    }

    public void showGrassFxOnDngnTile(int tileID)
    {
        tShowForTime(tilePnl.tileBtns[tileID].grassFxImg.gameObject, popupTime);
    }

    public void updateItemInfo(string str)
    {
        itemInfoTMP.SetText(str);
    }

    // The UI turns to its warning colour while the player is dying.
    public void changeUICol(bool isDying)
    {
        uiBgImg.color = isDying ? dyingUICol : normalUICol;
    }

    #endregion

    #region ログ

    /// <summary>
    /// isForce writes the line at once; otherwise it waits in the queue until the end of the
    /// frame.
    /// </summary>
    public void showLog(string msg, bool isForce)
    {
        if (isForce)
        {
            // A forced line goes in before any queued lines, which are added after it at the end
            // of the frame.
            tAddLogLine(msg);
            tUpdateLog();
        }
        else
        {
            logQueue.Add(msg);
        }
    }

    // Replaces the newest line, e.g. the count of a long wait.
    public void showOverwriteLog(string msg)
    {
        logQueue.Clear();
        if (logLines.Count > 0)
        {
            logLines.RemoveAt(logLines.Count - 1);
        }
        tAddLogLine(msg);
        tUpdateLog();
    }

    public void clearLog()
    {
        logQueue.Clear();
        logLines.Clear();
        tUpdateLog();
    }

    public void clearLogQueue()
    {
        logQueue.Clear();
    }

    /// <summary>
    /// Only logLineNum lines are kept; with 5, adding a sixth line drops the oldest one.
    /// </summary>
    void tAddLogLine(string msg)
    {
        logLines.Add(msg);
        if (logLines.Count > logLineNum)
        {
            logLines.RemoveAt(0);
        }
    }

    void tUpdateLog()
    {
        // The newest line ends up at the bottom of the text.
        logTMP.SetText(string.Join("\n", logLines));
    }

    #endregion

    #region メニュー

    public void showHowToPlay()
    {
        howToPlayImg.gameObject.SetActive(true);
    }

    public void showPlayerMenu()
    {
        playerMenuPnl.SetActive(true);
    }

    /// <summary>
    /// The run is over: its figures are shown, the saved run is deleted and the lasting data is
    /// saved.
    /// </summary>
    public void showResultPnl()
    {
        var tDngn = DngnMgr.Instance;
        // For example, floor 3 after 120 turns shows the dungeon name followed by "3F", then a
        // "ターン 120" line and the enemy, elite and boss totals, one per line.
        resultTMP.SetText(string.Format("{0} {1}F\nターン {2}\n敵 {3}\n強敵 {4}\nボス {5}",
            tDngn.crntDngnName, tDngn.crntFloorNum, tDngn.turnNum, tDngn.enemyTotal, tDngn.eliteTotal, tDngn.bossTotal));
        resultPnl.SetActive(true);
        // The saved run is removed, so the next Start hides the continue panel.
        SaveMgr.Instance.deleteContinueData();
        SaveMgr.Instance.saveIAPdata();
    }

    // Each dungeon button shows the dungeon's name once it is unlocked.
    public void setMainMenu()
    {
        for (int i = 0; i < dngnTMPs.Count; i++)
        {
            // The name comes from the row "dngn" plus the index, for example "dngn0", read at the
            // game's language index; locked dungeons show "???".
            dngnTMPs[i].SetText(DngnMgr.Instance.dngnIsUnlocked(i)
                ? Google2u.DngnData.Instance.GetRow("dngn" + i)._name[GameMgr.Instance.getLangIndex()]
                : "???");
        }
    }

    public void showMainMenu(bool isOn)
    {
        // When the menu is shown, the character panel is set and its selection part is hidden;
        // when the menu is hidden, the character panel is closed.
        mainMenuPnl.SetActive(isOn);
        if (isOn)
        {
            charSelPnl.setPnl();
            charSelPnl.hideSelectPnl();
        }
        else
        {
            charSelPnl.closePnl();
        }
    }

    #endregion
}
