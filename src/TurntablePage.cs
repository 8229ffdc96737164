/*
 * Runs a lottery wheel page. The first visit gets one free spin that always lands on sector 1.
 * Later spins come after a rewarded ad, or directly without the ad key, and land on a sector
 * chosen by a weighted roll. Each finished spin grants the matching award page and raises
 * GameData.Dynamic.Turn; at five turns the can button lets the player claim one extra roll, which
 * resets the count. Leaving without watching an ad may show an interstitial on levels picked from
 * a server-provided start and step.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TurntablePage : BasePanel
{
    /// <summary>
    /// Counts ads watched during this visit. It is reset on entry and read on exit to decide on the
    /// interstitial.
    /// </summary>
    public int numWatchAD;

    public Button adGetBtn;
    public Button turntableBtn;
    public Button btnBack;
    public Button btnBegin;
    public Button canBtn;
    public RectTransform turntable;
    public Text times;
    public GameObject can;
    /// <summary>
    /// The wheel sector to land on, and also the key ChooseSelect uses to pick the award.
    /// </summary>
    private int selectNum;


    public Text lastTurntableText;
    public GameObject getTurntablePanle;


    public float bigHbNum;
    public float hbNum;
    protected override void Awake()
    {
        base.Awake();
        btnBack.onClick.AddListener(() =>
        {
            VoiceManager.Instance.PlayClick();
            SingleMonoBehaviour<UIManager>.Instance.BackToLastPanel();
        });
        btnBegin.onClick.AddListener(StartBtnOnClick);
        adGetBtn.onClick.AddListener(GetTurntable);
        canBtn.onClick.AddListener(GetGift);

    }
    public override void OnEnter()
    {
        base.OnEnter();
        InitPage();
        RefershUi();
        // On a first visit only the free start button shows; otherwise that button is hidden and
        // the ad button is enabled.
        if (GameData.Dynamic.firstTurnTable)
        {
            btnBegin.gameObject.SetActive(true);
        }
        else
        {
            btnBegin.gameObject.SetActive(false);
            adGetBtn.interactable = true;
        }

        //埋点
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.RecordEvent("lottery_show", "" + GameData.Dynamic.Level);
            GameData.Dynamic.UM.data.lottery_show++;
            GameData.Dynamic.UM.SaveUM();
        }
    }

    public void InitPage()
    {
        numWatchAD = 0;
        turntable.eulerAngles = Vector3.zero;
        lastTurntableText.text = "免费次数：（" + GameData.Dynamic.Turn + "/3)";
    }


    private void GetGift()
    {
        VoiceManager.Instance.PlayClick();
        // Same weights as a paid spin: rolls 0–49 give sector 5 (50%), 50–59 sector 0 (10%), 60–64
        // sector 2 (5%), 65 sector 4 (1%), 66–82 sector 1 (17%) and 83–99 sector 3 (17%).
        int roll = UnityEngine.Random.Range(0, 100);
        if (roll < 50)
        {
            selectNum = 5;
        }
        else if (roll < 60)
        {
            selectNum = 0;
        }
        else if (roll < 65)
        {
            selectNum = 2;
        }
        else if (roll < 66)
        {
            selectNum = 4;
        }
        else if (roll < 83)
        {
            selectNum = 1;
        }
        else
        {
            selectNum = 3;
        }
        // The prize is granted directly without spinning the wheel. The turn count then resets to
        // zero and all can markers are hidden.
        ChooseSelect();
        GameData.Dynamic.Turn = 0;
        canBtn.interactable = false;
        for (int i = 0; i < can.transform.childCount; i++)
        {
            can.transform.GetChild(i).gameObject.SetActive(false);
        }
        times.text = "再抽" + 5.ToString() + "次可领奖";
    }

    public void StartBtnOnClick()
    {
        VoiceManager.Instance.PlayClick();

        // The free spin forces sector 1. The first-spin flag is cleared and saved right after the
        // spin starts, so re-entering the page will not offer it again.
        StartTurntable(1);
        GameData.Dynamic.firstTurnTable = false;
        GameData.Dynamic.SaveFirstTurnTable(); 
    }
    public void GetTurntable()
    {
        VoiceManager.Instance.PlayClick();
        if (GameAwake.Instance.KeyAd)
        {
            // Incremented before the ad plays, whether or not the ad completes.
            numWatchAD++;
            AdControl.Instance.ShowRwAd("zp_video", GetTurntableOK, null);
        }
        else
        {
            GetTurntableOK();
        }
    }
    public void GetTurntableOK()
    {
        StartTurntable(2);
        // Blocks claiming while the wheel spins. OnTOver re-enables it once five turns are
        // reached.
        canBtn.interactable = false;
    }

    public void StartTurntable(int num)
    {
        selectNum = 0;
        // All buttons stay locked until OnTOver, so a second spin cannot start mid-turn.
        btnBack.interactable = false;
        btnBegin.interactable = false;
        adGetBtn.interactable = false;

        switch (num)
        {
            case 1:
                selectNum = 1;
                btnBegin.gameObject.SetActive(false);
                adGetBtn.gameObject.SetActive(true);
                break;
            case 2:
                // Uses the same weighted table as GetGift; for example, a roll of exactly 65 is
                // the only one that yields sector 4, the 24-hour gold award.
                int roll = UnityEngine.Random.Range(0, 100);
                if (roll < 50)
                {
                    selectNum = 5;
                }
                else if (roll < 60)
                {
                    selectNum = 0;
                }
                else if (roll < 65)
                {
                    selectNum = 2;
                }
                else if (roll < 66)
                {
                    selectNum = 4;
                }
                else if (roll < 83)
                {
                    selectNum = 1;
                }
                else
                {
                    selectNum = 3;
                }
                break;
        }
        Extensions.StartTurn(turntable, 0, 2, true, selectNum, () =>
        {
            // OnTOver is called by name through Invoke half a second after the wheel stops, so
            // renaming that method means changing this string too.
            Invoke("OnTOver", .5f);
            // Only ad spins (num 2) log the lottery_video event.
            if (num == 2)
            {
                //埋点焊：抽取成功
                if (GameAwake.Instance.KeyAd)
                {
                    AdControl.Instance.RecordEvent("lottery_video", "");
                    GameData.Dynamic.UM.data.lottery_video++;
                    GameData.Dynamic.UM.SaveUM();

                }
            }     
        });
    }

    public void OnTOver()
    {
        Debug.Log("OnTOver");
        // The award for the sector is pushed first, then the turn count rises, so the UI refresh
        // sees the new count.
        ChooseSelect();
        GameData.Dynamic.Turn++;
        RefershUi();
        btnBack.interactable = true;
        btnBegin.interactable = true;
        adGetBtn.interactable = true;
        canBtn.interactable = (GameData.Dynamic.Turn >= 5);
    }

    public void UpdataUI()
    {

        hbNum = (float)GameData.Dynamic.RandomHB();
        // Rounds to two decimals, then floors at 0.01: 1.236 becomes 1.24, while 0.004 becomes
        // 0.00 and then 0.01. Math.Round without a mode rounds halves to even.
        hbNum = System.Convert.ToSingle(System.Math.Round(hbNum, 2));
        if (hbNum < 0.01f)
            hbNum = 0.01f;
        // Surprise-envelope layout: of these five buttons, only the play button is shown.
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btnBack.gameObject.SetActive(false);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btn2Play.gameObject.SetActive(true);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btnSuper.gameObject.SetActive(false);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btnDouble.gameObject.SetActive(false);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btnGetCash.gameObject.SetActive(false);
        GetMoneyPage.hbNum = hbNum;
        GameData.Dynamic.HB += hbNum;
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().SetText("惊喜红包");
    }

    /// <summary>
    /// Same rounding, button layout and balance update as UpdataUI; only the title passed to
    /// SetText differs.
    /// </summary>
    public void SuperBagUpdataUI()
    {
        hbNum = (float)GameData.Dynamic.RandomHB();
        // 四舍五入保留2位小数
        hbNum = System.Convert.ToSingle(System.Math.Round(hbNum, 2));
        if (hbNum < 0.01f)
            hbNum = 0.01f;
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btnBack.gameObject.SetActive(false);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btn2Play.gameObject.SetActive(true);

        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btnSuper.gameObject.SetActive(false);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btnDouble.gameObject.SetActive(false);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btnGetCash.gameObject.SetActive(false);

        GetMoneyPage.hbNum = hbNum;
        GameData.Dynamic.HB += hbNum;
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().SetText("超级红包");
    }

    public void DoubleButtonClick()
    {

    }

    public override void OnResume()
    {
        base.OnResume();
    }

    public override void OnExit()
    {
        base.OnExit();
        if (GameAwake.Instance.KeyAd)
        {
            // Only players who watched no ad during this visit may get the interstitial.
            if (numWatchAD == 0)
            {
                Vector2 half_zp = ControlsBase<AndroidControl>.Instance.serversMessage["half_zp"];
                // half_zp.x is the first level and half_zp.y the step: with x = 3 and y = 2,
                // levels 3, 5, 7 and so on qualify. The modulo is on floats, so a step of zero
                // yields NaN and no ad.
                if (GameData.Dynamic.Level >= half_zp.x)
                {
                    if ((GameData.Dynamic.Level - half_zp.x) % half_zp.y == 0)
                    {
                        AdControl.Instance.ShowIntAd("half_zp");
                    }
                }
            }
        }
    }

    private void ChooseSelect()
    {
        // Sectors 1 and 3 share the double-win reward, so that award has a 34% chance on a paid
        // spin. Every call, including from GetGift, logs lottery_join when the ad key is on.
        switch (selectNum)
        {
            case 0:
                GetAwardPage.typeAward = GetAwardPage.AwardType.Gold4H;
                UIManager.Instance.PushPanel(UIPanelType.GETAWARD_PAGE);
                Debug.Log("4小时金币收益");
                break;
            case 1:
            case 3:
                GetAwardPage.typeAward = GetAwardPage.AwardType.WinRewardDouble;
                UIManager.Instance.PushPanel(UIPanelType.GETAWARD_PAGE);
                Debug.Log("通关奖励翻倍");
                break;
            case 2:
                Debug.Log("8小时金币收益");
                GetAwardPage.typeAward = GetAwardPage.AwardType.Gold8H;
                UIManager.Instance.PushPanel(UIPanelType.GETAWARD_PAGE);
                break;
            case 4:
                GetAwardPage.typeAward = GetAwardPage.AwardType.Gold24H;
                UIManager.Instance.PushPanel(UIPanelType.GETAWARD_PAGE);
                Debug.Log("24小时金币收益");
                break;
            case 5:
                GetAwardPage.typeAward = GetAwardPage.AwardType.CarOutputExpedite;
                UIManager.Instance.PushPanel(UIPanelType.GETAWARD_PAGE);
                Debug.Log("5分钟两倍收益加速");
                break;
        }
        //埋点
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.RecordEvent("lottery_join", "");
            GameData.Dynamic.UM.data.lottery_join++;
            GameData.Dynamic.UM.SaveUM();
        }

    }

    public void RefershUi()
    {
        // A Turn of 1 to 5 lights the first Turn markers and shows how many spins remain; for
        // example, Turn 3 shows 2 more. Outside that range the markers and text are left as they
        // are.
        if (GameData.Dynamic.Turn > 0 && GameData.Dynamic.Turn <= 5)
        {
            can.transform.GetChild(GameData.Dynamic.Turn - 1).gameObject.SetActive(true);
            for (int i = 0; i < GameData.Dynamic.Turn; i++)
            {
                can.transform.GetChild(i).gameObject.SetActive(true);
            }
            if (GameData.Dynamic.Turn >= 5)
            {
                times.text = "可领奖";
            }
            else
            {
                times.text = "再抽" + (5 - GameData.Dynamic.Turn).ToString() + "次可领奖";
            }
        }
        // Enabled at five or more turns, even when the markers and text were not updated.
        canBtn.interactable = (GameData.Dynamic.Turn >= 5);
        Debug.Log(GameData.Dynamic.Turn);
    }
}
