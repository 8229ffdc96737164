/*
 * Runs the main start screen. Awake wires the buttons and picks the blend-car wrap limit, and
 * Start opens the first popups and binds the share-bonus and money labels to reactive values. Each
 * OnEnter refreshes gold, level, earning rate, parking lot and stage from GameData.Dynamic and
 * GameData.Static. Onboarding is a small state machine keyed on GameData.Dynamic.Level plus
 * keyNewPlayer (0, 1, 2, 3, then -1). Update triggers it on the third frame, and FinishAllGuide
 * ends it. A coroutine counts down the HB-rain cooldown in hbyTime and re-enables hbRainBtn when
 * it reaches zero.
 */
using System;
using System.Collections;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;




public class UIFP : BasePanel
{
    public static string STR_BTN_START_TEXT_CN = "第{0}关";
    public static string STR_GOLD_SPEED_TEXT_CN = "{0}/秒";

    public Button hbRainBtn;
    public Button turntableBtn;
    public Button cashBtn;
    public Button btnStartGame;
    public Button btnShareBonus;


    public Image imgExpFull;


    public GameObject goMaskGuide;
    public GameObject goImgHandBtnStart;
    public GameObject goImgHandBtnStartText;
    public GameObject goImgHandBtnBuyCar;
    public GameObject goImgHandBlendCar;
    public GameObject goTextHandBlendCar;
    public GameObject goDoubleProduceGold;
    public GameObject goEffDoubleReward;
    public GameObject goShareBonusTip;

    public Transform tfDragCarSeat;

    public RectTransform rtfAssets;
    public RectTransform rtfImageCarStage;

    public TextMeshProUGUI textLevel;
    public TextMeshProUGUI textLVPlayer;
    public TextMeshProUGUI textGold;
    public TextMeshProUGUI textGoldAddSpeed;
    public TextMeshProUGUI textHBRainCountdown;
    public TextMeshProUGUI money;
    public TextMeshProUGUI textShareBonusTip;
    
    public TextMeshProUGUI mGameMoney;

    public UIStage stage;
    public UIParkingLot parkingLot;
    public UIFPBottom bottom;
    public UISideBar sideBar;

    /// <summary>
    /// Counts the first frames after the panel becomes active. When it reaches 3, Update shows
    /// whichever guide step applies and then stops incrementing it.
    /// </summary>
    public int frameShowGuide;

    
    /// <summary>
    /// Limit at which NumBlendCar wraps back to 0. Awake sets it for calculation types A, D and E;
    /// any other type keeps the value set on the component.
    /// </summary>
    public int numBlendCarBack;

    public float secTip2PlayMax;

    /// <summary>
    /// Copied from GameData.Dynamic.IndexCar on every OnEnter and passed to stage.RefreshStage by
    /// RefreshUI.
    /// </summary>
    public static int indexCar;
    /// <summary>
    /// Remaining HB-rain cooldown in whole seconds. HBRainTime decrements it once per second, and
    /// HBRain resets it to hbyTimeMax.
    /// </summary>
    public int hbyTime;
    public int hbyTimeMax;
    public int numBlendCar;
    public int NumBlendCar
    {
        get { return numBlendCar; }
        // Wraps instead of clamping. With numBlendCarBack = 5, assigning 4 keeps 4, while
        // assigning 5 or more stores 0.
        set
        {
            numBlendCar = value;
            if (numBlendCar >= numBlendCarBack)
            {
                numBlendCar = 0;
            }
        }
    }

    #region Unity消息函数


    override protected void Awake()
    {
        base.Awake();

        // The stage is initialised before any button listener can fire or RefreshUI can call
        // stage.RefreshStage.
        stage.Init();
        btnStartGame.onClick.AddListener(ClickBtnStart);
        hbRainBtn.onClick.AddListener(ClickBtnHBRain);
        turntableBtn.onClick.AddListener(ClickBtnTurntable);
        cashBtn.onClick.AddListener(ClickBtnCash);
        btnShareBonus.onClick.AddListener(() => ShareBonusSystemPanelMgr.Instance.ShowPanel(ShareBonusPanelType.Main));

        // Type A wraps at 15 blends, D and E at 5.
        switch (GameManager.Instance.TYPE_CALCULATION)
        {
            case TypeCalculation.A:
                numBlendCarBack = 15;
                break;
            case TypeCalculation.D:
            case TypeCalculation.E:
                numBlendCarBack = 5;
                break;
        }
        
    }



    // Use this for initialization
    void Start()
    {
        Coins_Flower.Instance.Init();

        StartDoubleReward();

        ShowBoxOffLine();

        Debug.Log(GameData.Dynamic.UM.keyFristEnterGameLoading);
        // Records the first-entry event once, then clears the flag and saves it so later launches
        // skip it.
        if (GameData.Dynamic.UM.keyFristEnterGameLoading)
        {
            AdControl.Instance.RecordEvent("FristEnterGameLoading", "1");
            GameData.Dynamic.UM.keyFristEnterGameLoading = false;
            GameData.Dynamic.UM.SaveKeyFristEnterGameLoading();
        }
        textHBRainCountdown.text = "可开启";

        // Each new value of the day's total earnings is written into the money label, formatted
        // with a yuan suffix.
        GameShareRedInfoSender.TodayAllEarn.Subscribe(
            value =>
            {
                money.text = string.Format("{0}元", value);
            }
            );

        // Writes the tip only after level 10; below that the PlayingLevel subscription owns the
        // same label. A negative distance blanks the tip, otherwise it shows how many levels
        // remain.
        GameShare_Data.Instance.NextGetShareBonusDisLevel2.Subscribe(
            value =>
            {
                if (GameShare_Data.Instance.PlayingLevel.Value > 10)
                {
                    if (value < 0)
                    {
                        textShareBonusTip.text = null;
                    }
                    else
                    {
                        textShareBonusTip.text = string.Format("再闯{0}关获得分红跑车", value);
                    }
                }

            }
            );
        GameShare_Data.Instance.PlayingLevel.Subscribe(
            value =>
            {
                // Up to level 10 the tip counts down to level 11; at level 7 it shows 11 - 7 = 4.
                if (value <= 10)
                {
                    textShareBonusTip.text = string.Format("再闯{0}关即可提现", 11 - value);
                }
            }
            );

        GameData.Dynamic.GameHB.Subscribe(
            value =>
            {
                mGameMoney.text = string.Format("{0}元", value.GetFloat(2));
            }
            );
    }


    /// <summary>
    /// Runs every time the panel is entered. It caches the car index, refreshes the UI, and shows
    /// the buy-car guide if level 2 is at step 1. It also restarts the HB-rain countdown and hides
    /// the banner ad while this screen is shown.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        VoiceManager.Instance.PlayFPBGM();
        indexCar = GameData.Dynamic.IndexCar;
        sideBar.RefreshRedPointer();
        RefreshUI();
        ShowGuideBtnBuyCar();
        StartCoroutine(HBRainTime());

        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.HideBanner();
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        ClearEff();
        // Mirrors OnEnter: the banner hidden on entry is shown again on leaving.
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.ShowBanner("banner");
        }
    }

    public override void OnPause()
    {
        base.OnPause();
    }

    public override void OnResume()
    {
        base.OnResume();
    }

    #endregion


    #region 离线红包、签到红包
    /// <summary>
    /// Picks at most one startup popup. An offline time above 36000 opens the offline page.
    /// Otherwise the sign-in page opens when newRedBag is false and the last sign date is not
    /// today.
    /// </summary>
    public void ShowBoxOffLine()
    {
        if (GameData.Dynamic.secOffLine > 36000)
        {
            SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.OFFLINE_PAGE);
            SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).GetComponent<CanvasGroup>().interactable = true;
        }
        else
        {
            if (!GameData.Dynamic.newRedBag)
            {
                if (DateTime.Now.Date != GameData.Dynamic.timeLastSign.Date)
                {
                    SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.SIGN_PAGE);
                }
            }
        }
    }
    #endregion


    #region 双倍收益
    /// <summary>
    /// The double-reward panel is pushed so it can be found, handed to the bottom bar for its
    /// gold-doubling state, and then hidden straight away.
    /// </summary>
    public void StartDoubleReward()
    {
        SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.DOUBLEREWARD_PAGE);
        BoxDoubleReward bdr = SingleMonoBehaviour<UIManager>.Instance.FindPanle<BoxDoubleReward>(UIPanelType.DOUBLEREWARD_PAGE);
        bottom.StartDoubleProduceGold(bdr);
        bdr.HideQuick();
    }
    #endregion


    #region 刷新信息
    /// <summary>
    /// Recomputes every displayed value from GameData; FinishAllGuide calls it after unlocking all
    /// cells.
    /// </summary>
    public void RefreshUI()
    {
        SetGold();
        SetLevel();
        SetGoldSpeed();
        parkingLot.RefreshCells();
        stage.RefreshStage(indexCar);
        SetMoney();
    }

    public void SetMoney()
    {
     }
    #endregion


    #region 设置数值
    public void SetGold()
    {
        textGold.text = MathTool.ToFEString(GameData.Dynamic.Gold);
    }
    public void SetLevel()
    {
        textLevel.text = string.Format(STR_BTN_START_TEXT_CN, GameData.Dynamic.Level);
    }
    public void SetDoubleReward(bool b)
    {
        goDoubleProduceGold.SetActive(b);
        goEffDoubleReward.SetActive(b);
    }
    /// <summary>
    /// Sums the gold per second of every occupied parking cell, then applies the double-reward
    /// multiplier from the bottom bar.
    /// </summary>
    public void SetGoldSpeed()
    {
        float gs = 0;
        for (int i = 0; i < GameData.Dynamic.cells.Count; i++)
        {
            // Only cell values from 1 to 99 that have a row in the synthesis table count; the
            // value is a one-based row, so cells[i] - 1 is its index. Zero and larger values are
            // skipped.
            if (GameData.Dynamic.cells[i] > 0 && GameData.Dynamic.cells[i] < 100 && GameData.Static.tabSynthetize.data.Count >= GameData.Dynamic.cells[i])
            {
                float g = MathTool.ToFEfloat(GameData.Static.tabSynthetize.data[GameData.Dynamic.cells[i] - 1].output_gold);
                // The interval is divided by 1000, so a row with output 50 and interval 2000 adds
                // 50 / 2 = 25 to the rate.
                float t = GameData.Static.tabSynthetize.data[GameData.Dynamic.cells[i] - 1].gold_interval / 1000f;
                gs += g / t;
            }
        }
        gs = gs * bottom.GetDoubleRewardRate();

        textGoldAddSpeed.text = string.Format(STR_GOLD_SPEED_TEXT_CN, MathTool.ToFEString(gs));
    }
    #endregion


    #region 功能按钮的点击回调
    public void ClickBtnStart()
    {
        VoiceManager.Instance.PlayClick();
        SingleMonoBehaviour<UIManager>.Instance.TFNarrow(btnStartGame.transform, 0.9f, 0.05f);
        SetBtnStartGuideHand(false);
        // Level 1 opens the guide page instead of the game. Level 2 first ends onboarding if it
        // reached step 3. Other levels start directly.
        switch (GameData.Dynamic.Level)
        {
            case 1:
                SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.GUIDE_PAGE, false);
                // The guide type is set after the push, on the panel instance that push made
                // available.
                SingleMonoBehaviour<UIManager>.Instance.FindPanle<BoxGuide>(UIPanelType.GUIDE_PAGE).type = BoxGuide.Type.First;
                if (GameAwake.Instance.KeyAd)
                {
                    // The saved counter makes this event fire only once per save; the same pattern
                    // is used for level 2.
                    if (GameData.Dynamic.UM.data.level1_start == 0)
                    {
                        AdControl.Instance.RecordEvent("level1_start","1");
                        GameData.Dynamic.UM.data.level1_start += 1;
                        GameData.Dynamic.UM.SaveUM();
                    }
                }
                break;
            case 2:
                if (GameData.Dynamic.keyNewPlayer == 3)
                {
                    FinishAllGuide();
                }

                StartGame();
                if (GameAwake.Instance.KeyAd)
                {
                    if (GameData.Dynamic.UM.data.level2_start == 0)
                    {
                        AdControl.Instance.RecordEvent("level2_start", "1");
                        GameData.Dynamic.UM.data.level2_start += 1;
                        GameData.Dynamic.UM.SaveUM();
                    }
                }
                break;
            default:

                StartGame();
                break;
        }

        // level_startu is recorded on every start and level_startp only while its counter is 0.
        // One SaveUM persists both counters.
        if (GameAwake.Instance.KeyAd)
        {
            string s = "Level:" + GameData.Dynamic.Level + " CarLv:" + GameData.Dynamic.LVCar;
            
            AdControl.Instance.RecordEvent("level_startu",s);
            GameData.Dynamic.UM.data.level_startu += 1;

            if (GameData.Dynamic.UM.data.level_startp == 0)
            {
                s = "Level:" + GameData.Dynamic.Level + " CarLv:" + GameData.Dynamic.LVCar;
                
                AdControl.Instance.RecordEvent("level_startp", s);
                GameData.Dynamic.UM.data.level_startp += 1;
            }
            
            GameData.Dynamic.UM.SaveUM();
        }
    }

    public void StartGame()
    {
        SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.GAME_PAGE);
        GameManager.Instance.LoadScene();
    }
    /// <summary>
    /// When ads are on, HBRain runs only as the rewarded-video callback; otherwise it runs
    /// immediately.
    /// </summary>
    public void ClickBtnHBRain()
    {
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.ShowRwAd("hby_video", HBRain);
        }
        else
        {
            HBRain();
        }
        
    }

    public void HBRain()
    {
        SingleMonoBehaviour<UIManager>.Instance.TFNarrow(hbRainBtn.transform, 0.9f, 0.05f);
        VoiceManager.Instance.PlayClick();
        SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.HBRAIN_PAGE);

        GetComponent<CanvasGroup>().interactable = true;
        // Restarts the cooldown at its maximum; the coroutine then disables the button on its
        // first tick.
        hbyTime = hbyTimeMax;
        StartCoroutine(HBRainTime());
    }

    public void ClickBtnTurntable()
    {
        SingleMonoBehaviour<UIManager>.Instance.TFNarrow(turntableBtn.transform, 0.9f, 0.05f);
        VoiceManager.Instance.PlayClick();
        SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.TURNTABLE_PAGE);


    }
    
    public void ClickBtnCash()
    {
        SingleMonoBehaviour<UIManager>.Instance.TFNarrow(cashBtn.transform, 0.9f, 0.05f);
        VoiceManager.Instance.PlayClick();
        // Tells the cash page to return to the start page; it is set before the push so it is in
        // place when that page opens.
        CashPage.typeQuit = UIPanelType.START_PAGE;
        SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.CASH_PAGE);
        Debug.Log("点击提现按钮");
        UMGameInfoMgr.Instnace.SenderOnceInfo("withdrawal");
    }


    #endregion


    #region 新手引导控制
    public void SetBtnStartGuideHand(bool b)
    {
        goImgHandBtnStart.SetActive(b);
    }
    public void SetBtnStartGuideHandNoTip(bool b)
    {
        SetBtnStartGuideHand(b);
        goImgHandBtnStartText.SetActive(false);
    }
    //透明UI挡住下面的碰撞体
    public void ShowGuideBtnStart()
    {
        if (GameData.Dynamic.Level != 1)
        {
            return;
        }
        if (GameData.Dynamic.keyNewPlayer != 0)
        {
            return;
        }
        goMaskGuide.SetActive(true);
        SetBtnStartGuideHand(true);
        // childCount - 1 - 4 is the fifth position from the end. With 12 children that is index 7,
        // which leaves four siblings above it; tfDragCarSeat is then moved to the very top.
        btnStartGame.transform.SetSiblingIndex(btnStartGame.transform.parent.childCount - 1 - 4);
        tfDragCarSeat.SetAsLastSibling();
    }
    /// <summary>
    /// Step 1 on level 2 highlights the buy-car button.
    /// </summary>
    public void ShowGuideBtnBuyCar()
    {
        if (GameData.Dynamic.Level != 2)
        {
            return;
        }
        if (GameData.Dynamic.keyNewPlayer != 1)
        {
            return;
        }
        goMaskGuide.SetActive(true);
        // The mask is placed first, then the target is moved to the same index. When they share a
        // parent, this pushes the mask one place down so the target sits just above it.
        goMaskGuide.transform.SetSiblingIndex(btnStartGame.transform.parent.childCount - 1 - 4);
        bottom.btnBuyCar.transform.SetSiblingIndex(btnStartGame.transform.parent.childCount - 1 - 4);
        tfDragCarSeat.SetAsLastSibling();
        SetBtnStartGuideHand(false);
        goImgHandBtnBuyCar.SetActive(true);
    }
    /// <summary>
    /// Step 2 on level 2 highlights the parking lot and animates the hand between the first two
    /// cells; parkingLot.cells needs at least two entries.
    /// </summary>
    public void ShowGuideBlendCar()
    {
        if (GameData.Dynamic.Level != 2)
        {
            return;
        }
        if (GameData.Dynamic.keyNewPlayer != 2)
        {
            return;
        }
        goMaskGuide.SetActive(true);
        goMaskGuide.transform.SetSiblingIndex(btnStartGame.transform.parent.childCount - 1 - 4);
        parkingLot.transform.SetSiblingIndex(btnStartGame.transform.parent.childCount - 1 - 4);
        tfDragCarSeat.SetAsLastSibling();
        goImgHandBtnBuyCar.SetActive(false);
        goImgHandBlendCar.SetActive(true);
        goTextHandBlendCar.SetActive(true);
        goImgHandBlendCar.transform.position = parkingLot.cells[0].transform.position;
        // Loops forever, going from cell 0 to cell 1 and back every 0.5 seconds.
        goImgHandBlendCar.transform.DOMove(parkingLot.cells[1].transform.position, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }
    /// <summary>
    /// Step 3 on level 2 points at the start button again; ClickBtnStart then calls FinishAllGuide
    /// at level 2.
    /// </summary>
    public void ShowGuideBtnStart2()
    {
        if (GameData.Dynamic.Level != 2)
        {
            return;
        }
        if (GameData.Dynamic.keyNewPlayer != 3)
        {
            return;
        }
        goMaskGuide.SetActive(true);
        goImgHandBlendCar.SetActive(false);
        goTextHandBlendCar.SetActive(false);
        goMaskGuide.transform.SetSiblingIndex(btnStartGame.transform.parent.childCount - 1 - 4);
        btnStartGame.transform.SetSiblingIndex(btnStartGame.transform.parent.childCount - 1 - 4);
        tfDragCarSeat.SetAsLastSibling();
        SetBtnStartGuideHand(true);
    }
    public void FinishAllGuide()
    {
        if (GameData.Dynamic.Level != 2)
        {
            return;
        }
        if (GameData.Dynamic.keyNewPlayer != 3)
        {
            return;
        }
        goMaskGuide.SetActive(false);
        goImgHandBlendCar.SetActive(false);
        goTextHandBlendCar.SetActive(false);
        // -1 matches none of the guide checks, so no guide step shows again once this is saved.
        GameData.Dynamic.keyNewPlayer = -1;
        GameData.Dynamic.SaveNewPlayer();
        // The cell unlock happens before RefreshUI, so the refreshed parking lot shows the
        // unlocked cells.
        GameData.Dynamic.UnlockAllCell();
        RefreshUI();
        SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).sideBar.btnShow.gameObject.SetActive(true);
    }
    #endregion

    #region 清除外携带的特效
    //清除可能在场景里遗留的UI特效
    public void ClearEff()
    {
        bottom.effSell.Hide();
    }
    #endregion

    #region 刘海屏相关
    //刘海屏包括异形屏的适配

    public void LiuHaiScreenFitter()
    {
        // Both sizes are ints, so the quotient is truncated. For 2340 / 1080 it gives 2 and
        // triggers the 60-unit downward shift; for 1920 / 1080 it gives 1 and nothing moves.
        if (Screen.height / Screen.width >= 2)
        {
            Debug.Log("我是刘海屏！");

            Vector2 v = new Vector2(0, -60.0f);
            rtfImageCarStage.anchoredPosition = rtfImageCarStage.anchoredPosition + v;
            rtfAssets.anchoredPosition = rtfAssets.anchoredPosition + v;
            stage.GetComponent<RectTransform>().anchoredPosition = stage.GetComponent<RectTransform>().anchoredPosition + v;
        }
    }
    #endregion


    #region 帧刷新
    // Update is called once per frame
    void Update()
    {
        InputUpdate();
        Tip2PlayUpdate();


        // After the third frame the counter stays at 3, so the guides are checked only once per
        // panel lifetime. The level and step pairs (1,0), (2,1), (2,2) and (2,3) are distinct, so
        // at most one guide shows.
        if (frameShowGuide < 3)
        {
            frameShowGuide++;
            if (frameShowGuide == 3)
            {
                ShowGuideBtnStart();
                ShowGuideBtnBuyCar();
                ShowGuideBlendCar();
                ShowGuideBtnStart2();
            }
        }
    }

    public void Tip2PlayUpdate()
    {
    }
    public void InputUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The quit frame's scale serves as its state. Zero means closed, so Escape opens it
            // with an interstitial; one means open, so Escape hides it. Any other scale, such as
            // mid-animation, ignores the key.
            if (SingleMonoBehaviour<UIManager>.Instance.FindPanle<BoxQuit>(UIPanelType.QUIT_PAGE).Frame.localScale == Vector3.zero)
            {
                SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.QUIT_PAGE);
                AdControl.Instance.ShowIntAd("exit_game");
                
            }
            else if (SingleMonoBehaviour<UIManager>.Instance.FindPanle<BoxQuit>(UIPanelType.QUIT_PAGE).Frame.localScale == Vector3.one)
            {
                SingleMonoBehaviour<UIManager>.Instance.FindPanle<BoxQuit>(UIPanelType.QUIT_PAGE).Hide();
            }
        }
    }
    #endregion

    IEnumerator HBRainTime()
    {
        // If hbyTime is already 0 the loop never runs and the button keeps its current state.
        while (hbyTime > 0)
        {
            yield return new WaitForSeconds(1.0f);
            hbyTime -= 1;
            if (hbyTime <= 0)
            {
                hbRainBtn.interactable = true;
                textHBRainCountdown.text = "可开启";
            }
            else
            {
                hbRainBtn.interactable = false;
                // Shows minutes and two-digit seconds with a leading zero: 125 seconds gives
                // "02:05".
                textHBRainCountdown.text = "0" + hbyTime / 60 + ":" + (hbyTime % 60).ToString("00");

            }
        }

    }


}
