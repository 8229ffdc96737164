/*
 * Runs a seven-slot daily check-in panel. Init copies GameData.Dynamic.IndexSign into index and
 * sets the claimed marks, selector and day buttons from it. Sign gates on the calendar date and
 * may show a rewarded ad before SignOK. SignOK advances and saves the slot and the sign time,
 * closes this panel and opens the award page for the slot just claimed. OnExit may show an
 * interstitial on scheduled levels, but only when no sign-in happened during the visit.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// 签到页面
/// </summary>
public class SignPage : BasePanel
{

    /// <summary>
    /// Slot snapshot taken in Init; SignOK advances the stored IndexSign but leaves this value, so
    /// the award and the marks refer to the day just claimed.
    /// </summary>
    public int index;

    /// <summary>
    /// Sign-ins completed during this visit; a count of zero at exit allows the interstitial.
    /// </summary>
    public int numWatchAD;

    public float hbNum;

    public Button backBtn;
    public Button btnSign, btnSignDouble;
    public List<Button> btnsSign;

    public List<Transform> tfsGet;
    public List<Transform> tfsSelecter;

    protected override void Awake()
    {
        base.Awake();
        backBtn.onClick.AddListener(Back);
        btnSign.onClick.AddListener(Sign);
        btnSignDouble.onClick.AddListener(SignDouble);
        foreach (var node in btnsSign)
        {
            // Every day button routes to Sign; SetButton leaves only the current slot's button
            // interactable.
            node.onClick.AddListener(Sign);
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Init();

        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.RecordEvent("daily_show", GameData.Dynamic.Level + "");
            GameData.Dynamic.UM.data.daily_show++;
            GameData.Dynamic.UM.SaveUM();
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        if (GameAwake.Instance.KeyAd && numWatchAD == 0)
        {
            Vector2 v2 = ControlsBase<AndroidControl>.Instance.serversMessage["half_qd"];
            // Server pair (x, y): the ad shows on level x and every y levels after it, e.g. x=3,
            // y=2 gives levels 3, 5, 7.
            if (GameData.Dynamic.Level >= v2.x && (GameData.Dynamic.Level - v2.x) % v2.y == 0)
            {
                AdControl.Instance.ShowIntAd("half_qd");
            }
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
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        index = GameData.Dynamic.IndexSign;
        numWatchAD = 0;
        SetGet();
        SetSelecter();
        SetButton();
        // Compares dates only, so signing becomes possible again after midnight, whatever the time
        // of day.
        btnSign.interactable = DateTime.Now.Date != GameData.Dynamic.timeLastSign.Date;
    }

    #region ...
    /// <summary>
    /// 返回
    /// </summary>
    public void Back()
    {
        VoiceManager.Instance.PlayClick();
        UIManager.Instance.BackToLastPanel();
    }
    /// <summary>
    /// 签到
    /// </summary>
    public void Sign()
    {
        if (DateTime.Now.Date == GameData.Dynamic.timeLastSign.Date) return;
        VoiceManager.Instance.PlayClick();
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.ShowRwAd("qd_video", SignOK, null);
        }
        else SignOK();
    }
    /// <summary>
    /// 签到确认
    /// </summary>
    public void SignOK()
    {
        numWatchAD++;
        Debug.Log("第" + (GameData.Dynamic.IndexSign + 1) + "天");
        tfsSelecter[GameData.Dynamic.IndexSign].gameObject.SetActive(false);
        // Wraps after the seventh slot: 6 becomes 0, any other value goes up by 1.
        GameData.Dynamic.IndexSign = GameData.Dynamic.IndexSign == 6 ? 0 : GameData.Dynamic.IndexSign + 1;
        GameData.Dynamic.SaveIndexSign();

        GameData.Dynamic.timeLastSign = DateTime.Now;
        GameData.Dynamic.SaveTimeLastSign();

        ShowGet();

        UIManager.Instance.PopCurrentPanel();

        // Uses the old index: claiming slot 0 opens award type value 4, and slot 6 opens value 10.
        GetAwardPage.typeAward = (GetAwardPage.AwardType)(index + 4);
        UIManager.Instance.PushPanel(UIPanelType.GETAWARD_PAGE);

        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).sideBar.RefreshRedPointer();

        btnSign.interactable = DateTime.Now.Date != GameData.Dynamic.timeLastSign.Date;

        if (GameData.Dynamic.UM.data.ahcieve_daily == 0)
        {
            AdControl.Instance.RecordEvent("daily_get", GameData.Dynamic.Level + "");
            GameData.Dynamic.UM.data.daily_get++;
            GameData.Dynamic.UM.SaveUM();
        }
    }
    /// <summary>
    /// 双倍签到
    /// </summary>
    public void SignDouble()
    {
        Sign();
    }

    /// <summary>
    /// 设置选择器【直接设置】
    /// </summary>
    public void SetSelecter()
    {
        // Already signed today: the selectors keep their current state.
        if (DateTime.Now.Date == GameData.Dynamic.timeLastSign.Date) return;
        for (int i = 0; i != tfsSelecter.Count; i++)
        {
            tfsSelecter[i].gameObject.SetActive(i == index);
        }
    }
    public void SetGet()
    {
        for (int i = 0; i != tfsGet.Count; i++)
        {
            // Slots before index are marked claimed, e.g. index 3 marks slots 0 to 2; ShowGet uses
            // <= to add the slot just signed.
            tfsGet[i].gameObject.SetActive(i < index);
        }
    }

    private void SetButton()
    {
        for (int i = 0; i != btnsSign.Count; i++)
        {
            btnsSign[i].interactable = (i == index);
        }
    }

    /// <summary>
    /// 显示获得
    /// </summary>
    public void ShowGet()
    {

        for (int i = 0; i != tfsGet.Count; i++)
        {
            tfsGet[i].gameObject.SetActive(i <= index);
        }
    }

    public void RefreshUI()
    {

    }
    #endregion
}
