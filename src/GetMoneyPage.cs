/*
 * Shows a red-packet amount that other panels prepare before pushing it. They fill the static
 * fields (hbNum, keyADRW, typeQuit and the flags) and call SetText. The double button adds hbNum
 * to the HB balance once more, and the super button adds four times hbNum; each runs behind a
 * rewarded ad when ads are on. Back routes by typeQuit, clears the scene and restores every button
 * for the next opening. keyWin and keyNewCarLV2 gate one-time analytics events.
 */
using System.Numerics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
//领取红包面板
public class GetMoneyPage : BasePanel
{

    /// <summary>
    /// Set by the opening panel and read by SetText, GetDoubleMoneyOK and GetSuperMoney.
    /// </summary>
    public static float hbNum;//红包金额
    /// <summary>
    /// Rewarded-ad placement key used by the double button; the opener chooses it per source.
    /// </summary>
    public static string keyADRW = "";
    public static bool keyWin = false;
    public static bool keyHideBtnBack = false;
    /// <summary>
    /// Event state for the new-car packet: 1 is armed, 2 follows a double, and -1 is done. It moves
    /// 1 to 2 in GetDoubleMoney, 1 to -1 in Back and 2 to -1 in PlayGame, so each event fires once
    /// per arming.
    /// </summary>
    public static int keyNewCarLV2 = 0;
    /// <summary>
    /// NONE_PAGE gives Back its default route of returning to the last panel; Back resets it to
    /// this value each time.
    /// </summary>
    public static UIPanelType typeQuit = UIPanelType.NONE_PAGE; //退出此界面后返回的界面

    //自己的按钮
    public Button btnGetCash;
    public Button btn2Play;
    public Button btnDouble;
    public Button btnSuper;
    public Button btnBack;
    public TextMeshProUGUI textType;
    public TextMeshProUGUI textMoney;
    public TextMeshProUGUI textBalance;

    protected override void Awake()
    {
        base.Awake();
        btnBack.onClick.AddListener(Back);
        btn2Play.onClick.AddListener(PlayGame);
        btnDouble.onClick.AddListener(GetDoubleMoney);
        btnSuper.onClick.AddListener(ADGetSuperMoney);
        btnGetCash.onClick.AddListener(OpenCashPanel);
    }

    void Start()
    {

    }

    void Update()
    {

    }
    //领双倍红包
    void GetDoubleMoney()
    {
        //通关需要记录
        if (keyWin)
        {
            // Cleared before recording so the level-up double event is sent once per win.
            keyWin = false;
            AdControl.Instance.RecordEvent("level_up_hb_double_video", "" + GameData.Dynamic.Level);
        }
        //新车LV2红包需要记录
        if(keyNewCarLV2 == 1)
        {
            keyNewCarLV2 = 2;
            AdControl.Instance.RecordEvent("two_double", "");
        }

        if(GameAwake.Instance.KeyAd)
        {
            Debug.Log("GetMoneyPage GetDoubleMoney " + keyADRW);
            AdControl.Instance.ShowRwAd(keyADRW, GetDoubleMoneyOK);
        }
        else
        {
            GetDoubleMoneyOK();
        }
    }

    public void GetDoubleMoneyOK()
    {
        //双倍奖励
        textMoney.text = "+" + (hbNum * 2).ToString("f2") + "<size=44>元</size>";
        GameData.Dynamic.HB += hbNum;
        textBalance.text = "余额：" + GameData.Dynamic.HB.ToString("f2") + "元"; ;

        UIManager.Instance.TFNarrow(btnDouble.transform, 0.9f, 0.05f);
        // After doubling, only btn2Play is left to leave by, so the exit goes through PlayGame.
        // btnSuper's visibility is left unchanged.
        btnBack.gameObject.SetActive(false);
        btnDouble.gameObject.SetActive(false);
        btnGetCash.gameObject.SetActive(false);
        btn2Play.gameObject.SetActive(true);
    }

    //直接多领取4倍红包
    void ADGetSuperMoney()
    {
        if (GameAwake.Instance.KeyAd)
        {
            //翻倍领取红包
            AdControl.Instance.ShowRwAd("awj_hb_video", GetSuperMoney);
        }
        else
        {
            GetSuperMoney();
        }
    }

    /// <summary>
    /// 超级领取
    /// </summary>
    void GetSuperMoney()
    {
        //超级领取奖励
        textMoney.text = "+" + (hbNum * 4).ToString("f2") + "<size=44>元</size>";
        // Adds four times the amount at once; an hbNum of 0.35 adds 1.40.
        GameData.Dynamic.HB += hbNum * 4;
        textBalance.text = "余额：" + GameData.Dynamic.HB.ToString("f2") + "元"; ;

        UIManager.Instance.TFNarrow(btnSuper.transform, 0.9f, 0.05f);
        btnSuper.gameObject.SetActive(false);
        btnGetCash.gameObject.SetActive(false);
        btn2Play.gameObject.SetActive(true);
    }

    void OpenCashPanel()
    {
        GameData.Dynamic.newRedBag = false;
        GameData.Dynamic.SaveNewRedBag();

        // Passes the return target on so the cash page can route back the same way.
        CashPage.typeQuit = typeQuit;
        UIManager.Instance.TFNarrow(btnGetCash.transform.transform, 0.9f, 0.05f);
        UIManager.Instance.PushPanel(UIPanelType.CASH_PAGE);
    }

    void Back()
    {
        if (keyNewCarLV2 == 1)
        {
            keyNewCarLV2 = -1;
            AdControl.Instance.RecordEvent("two_directly", "");
        }
        // OPENHB_PAGE and LOSE_PAGE both end on the start page. The first also clears and saves
        // the new-red-bag flag, and the second removes all timers. Any other value returns to the
        // last panel.
        switch (typeQuit)
        {
            case UIPanelType.OPENHB_PAGE:
                GameData.Dynamic.newRedBag = false;
                GameData.Dynamic.SaveNewRedBag();

                typeQuit = UIPanelType.START_PAGE;
                UIManager.Instance.PushPanel(typeQuit);
                break;

            case UIPanelType.LOSE_PAGE:
                TimerManager.Instance.ReMoveAllTimer();
                typeQuit = UIPanelType.START_PAGE;
                UIManager.Instance.PushPanel(typeQuit);
                break;

            default:
                UIManager.Instance.BackToLastPanel();
                break;
        }

        // Runs after every branch, so the scene is cleared whichever panel comes next.
        GameManager.Instance.ClearScene();

        VoiceManager.Instance.PlayClick();
        // Restores default button visibility for the next opening; OnEnter hides btnBack again
        // where keyHideBtnBack asks.
        btnGetCash.gameObject.SetActive(true);
        btnDouble.gameObject.SetActive(true);
        btnBack.gameObject.SetActive(true);
        btnSuper.gameObject.SetActive(true);
        btn2Play.gameObject.SetActive(true);
        // Reset so the next opener must set typeQuit again or get the default route.
        typeQuit = UIPanelType.NONE_PAGE;
        UIManager.Instance.TFNarrow(btnBack.transform, 0.9f, 0.05f);
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).RefreshUI();
    }

    public void PlayGame()
    {
        if (keyNewCarLV2 == 2)
        {
            keyNewCarLV2 = -1;
            AdControl.Instance.RecordEvent("two_continue", "");
        }
        // A one-time info event is sent when the playing level is 3.
        if (GameShare_Data.Instance.PlayingLevel.Value == 3)
        {
            UMGameInfoMgr.Instnace.SenderOnceInfo("two_guan_directly");
        }
        // Continuing shares Back's routing, cleanup and button restore.
        Back();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // A one-shot flag: it hides btnBack for this opening only and is consumed here.
        if(keyHideBtnBack)
        {
            btnBack.gameObject.SetActive(false);
            keyHideBtnBack = false;
        }
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public void SetText(string strtype)
    {
        textType.text = strtype;
        textMoney.text = "+" + hbNum.ToString("f2") + "<size=44>元</size>"; ;
        // Shows the amount still needed to reach 100 and the 100 withdrawal. Placeholder {0} is
        // the same colour hex used twice; with HB at 37.5 the gap reads 62.50.
        string tipStr = string.Format("还差<color=#{0}>{1}</color>元\n即可提现<color=#{0}>{2}</color>元!",
                             ColorUtility.ToHtmlStringRGBA(new Color32(0xec, 0xcd, 0x99, 0xff)),
                             (100 - GameData.Dynamic.HB).ToString("f2"),
                             100);
        textBalance.text = tipStr;
    }
}
