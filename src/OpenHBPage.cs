/*
 * Drives a red-envelope popup whose variant comes from the static type, set before the panel
 * opens. OnEnter picks the matching title image. For NewPlayer it hides the back button; for the
 * other types it starts a three-second tween that later unlocks that button. Open may show a
 * rewarded ad before ADOK, which calls SetUI to fill GetMoneyPage and add the amount to
 * GameData.Dynamic.HB, then pushes that page. Back runs BackOK, which leaves the popup and pushes
 * the start page.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class OpenHBPage : BasePanel
{
    /// <summary>
    /// Static, so every instance shares it and it must be set before the panel is pushed; OnEnter,
    /// ADOK, BackOK and SetUI all branch on it.
    /// </summary>
    public static OpenHBPage.TypeHB type;

    public float hbNum;

    /// <summary>
    /// Seconds left before the back button unlocks; OnEnter resets it to 3 and the tween counts it
    /// down to 0.
    /// </summary>
    public float secCountdown = 3;

    public TextMeshProUGUI textBtnN;

    public Button btnAD;
    public Button btnBack;

    // 红包标题图
    public System.Collections.Generic.List<Image> imgsTitle;

    protected override void Awake()
    {
        base.Awake();
        btnAD.onClick.AddListener(Open);
        btnBack.onClick.AddListener(Back);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        for (int i = 0; i < imgsTitle.Count; i++)
        {
            // The enum value is used as a list index, so imgsTitle must be ordered like TypeHB;
            // one title is active when the value is within the list's range.
            imgsTitle[i].gameObject.SetActive(i == (int)type);
        }
        switch (type)
        {
            case OpenHBPage.TypeHB.NewPlayer:
                btnBack.gameObject.SetActive(false);
                btnAD.transform.GetChild(0).gameObject.SetActive(true);
                CashPage.indexNum = 1;
                break;
            case OpenHBPage.TypeHB.BlendCar:
            case OpenHBPage.TypeHB.Cell:
            case OpenHBPage.TypeHB.Win:
                CashPage.indexNum = 0;
                // 打开界面后返回键隐藏  过3秒显示
                btnBack.gameObject.SetActive(true);
                btnAD.transform.GetChild(0).gameObject.SetActive(false);
                secCountdown = 3;
                btnBack.interactable = false;
                btnBack.GetComponent<Image>().fillAmount = 0;
                // Tweens secCountdown from 3 to 0 over 3 seconds, since the duration argument
                // reads the value just reset. SetUpdate(false) keeps the tween on scaled time, so
                // a zero timeScale stalls the unlock; the fill stays 0 until OnComplete.
                DOTween.To(() => secCountdown, x => secCountdown = x, 0, secCountdown)
                .SetUpdate(false)
                .OnUpdate(() =>
                {
                    TweenUpdate();
                }).OnComplete(() => TweenCallBack());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Runs every tween frame and keeps the label empty while the countdown runs.
    /// </summary>
    public void TweenUpdate()
    {
        textBtnN.text = "";
    }

    /// <summary>
    /// Restores the label and makes the back button usable, with full fill, once the countdown
    /// ends.
    /// </summary>
    public void TweenCallBack()
    {
        textBtnN.text = "不了，谢谢";
        btnBack.interactable = true;
        btnBack.GetComponent<Image>().fillAmount = 1;
    }

    public void Open()
    {
        VoiceManager.Instance.PlayClick();
        if (GameAwake.Instance.KeyAd)
        {
            // When newRedBag is set, the reward is granted without an ad even if ads are on.
            if (GameData.Dynamic.newRedBag == true)
            {
                ADOK();
                return;
            }
     
            // ADOK is passed as the success callback, so the reward comes only after the rewarded
            // ad completes.
            AdControl.Instance.ShowRwAd("level_up_hb_video",ADOK, null);
        }
        else
        {
            ADOK();
        }
    }

    public void ADOK()
    {
        // SetUI runs before the push so GetMoneyPage already has its amount, title and buttons
        // when it appears.
        SetUI();
        switch (type)
        {
            case OpenHBPage.TypeHB.NewPlayer:
                GetMoneyPage.keyHideBtnBack = true;
                GetMoneyPage.typeQuit = UIPanelType.OPENHB_PAGE;
                break;
            case OpenHBPage.TypeHB.BlendCar:
                GetMoneyPage.typeQuit = UIPanelType.NONE_PAGE;
                break;
            case OpenHBPage.TypeHB.Cell:
                GetMoneyPage.typeQuit = UIPanelType.OPENHB_PAGE;
                break;
            // Win and any other unlisted value take OPENHB_PAGE as the quit target.
            default:
                GetMoneyPage.typeQuit = UIPanelType.OPENHB_PAGE;
                break;
        }
        UIManager.Instance.PushPanel(UIPanelType.GETMONEY_PAGE, true);
    }

    public void Back()
    {
        // Navigation happens before the click sound and the interstitial, so leaving doesn't wait
        // on the ad.
        BackOK();
        VoiceManager.Instance.PlayClick();
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.ShowIntAd("level_up", null, null);
        }
    }

    public void BackOK()
    {
        switch (type)
        {
            case OpenHBPage.TypeHB.Win:
                GameManager.Instance.ClearScene();
                break;
            case OpenHBPage.TypeHB.NewPlayer:
                UIManager.Instance.BackToLastPanel();
                break;
            case OpenHBPage.TypeHB.Cell:
                UIManager.Instance.BackToLastPanel();
                break;
            case OpenHBPage.TypeHB.BlendCar:
                UIManager.Instance.BackToLastPanel();
                break;
        }
        // Every type, including any value not listed above, ends by pushing the start page.
        UIManager.Instance.PushPanel(UIPanelType.START_PAGE, true);
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public override void OnPause()
    {
        base.OnPause();
    }

    public override void OnResume()
    {
        base.OnResume();
    }

    public void SetUI()
    {
        if (GameData.Dynamic.newRedBag)
        {
            // This branch depends only on newRedBag, not on type, and always pays a fixed 66.66.
            hbNum = 66.66f;
            GetMoneyPage.hbNum = hbNum;
            GameData.Dynamic.HB += hbNum;
            UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().SetText("新人红包");
            UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btn2Play.gameObject.SetActive(true);
            UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnBack.gameObject.SetActive(false);
            UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnDouble.gameObject.SetActive(false);
        }
        else
        {
            // Random amount rounded to two places and floored at 0.01, e.g. 3.14159 becomes 3.14,
            // while 0.004 rounds to 0 and is raised to 0.01.
            hbNum = (float)GameData.Dynamic.RandomHB();
            hbNum = (float)Math.Round(hbNum, 2);
            hbNum = Mathf.Max(0.01f, hbNum);
            GetMoneyPage.hbNum = hbNum;
            GameData.Dynamic.HB += hbNum;
            GetMoneyPage.keyADRW = "level_up_hb_double_video";
            // NewPlayer reaches default here, so this branch sets no title for it.
            switch (type)
            {
                case OpenHBPage.TypeHB.BlendCar:
                    UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().SetText("合成红包");
                    break;
                case OpenHBPage.TypeHB.Cell:
                    AdControl.Instance.RecordEvent("cash_video", "");
                    UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().SetText("车位红包");
                    break;
                case OpenHBPage.TypeHB.Win:
                    GetMoneyPage.keyWin = true;
                    UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().SetText("过关红包");
                    AdControl.Instance.RecordEvent("level_up_hb_video", "");
                    break;
                default:
                    break;
            }
            UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnBack.gameObject.SetActive(true);
            UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnDouble.gameObject.SetActive(true);
            UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btn2Play.gameObject.SetActive(false);
        }
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnGetCash.gameObject.SetActive(false);
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnSuper.gameObject.SetActive(false);
    }
}
