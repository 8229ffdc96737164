/*
 * Shows a red-packet offer panel. The "no thanks" button stays disabled for three seconds while
 * its image fill drains and a countdown writes the whole seconds left into its label. The ad
 * button plays a rewarded ad when ads are on, or grants at once when they are off. Granting draws
 * a random amount, adds it to the HB balance, hands it to GetMoneyPage and pushes that page. The
 * other button clears the scene and pushes the start page.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 购车红包
/// </summary>
public class Get8CarHBPage : BasePanel
{
    /// <summary>
    /// Driven from 3 down to 0 by the tween in OnEnter, and read by TweenUpdate for the label.
    /// </summary>
    private float secCountdown = 3;
    private Text tipText;

    public Button ADBtn;
    public Button noThanksBtn;

    //红包数量
    public float hbNum;

    public Text MoneyType;

    protected override void Awake()
    {
        base.Awake();
        // The same child Text shows the countdown digits first and the final "no thanks" label
        // after.
        tipText = noThanksBtn.GetComponentInChildren<Text>();
        noThanksBtn.onClick.AddListener(Back2FP);
        ADBtn.onClick.AddListener(AD);
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Must be reset before the tween, because DOTween.To takes the current value as its
        // duration; a value of 0 left from the last visit would end the countdown at once.
        secCountdown = 3;
        noThanksBtn.interactable = false;
        noThanksBtn.GetComponent<Image>().fillAmount = 1;
        noThanksBtn.GetComponent<Image>().DOFillAmount(0, 3).OnUpdate(TweenUpdate).OnComplete(TweenCallBack);
        DOTween.To(() => secCountdown,
                           x => secCountdown = x,
                           0,
                           secCountdown).SetUpdate(false).OnUpdate(() =>
                                       {
                                           TweenUpdate();
                                       }).OnComplete(() =>
                           {
                               TweenCallBack();
                           });
    }

    public void TweenUpdate()
    {
        // Rounds up, so 2.4 seconds left shows "3" and 0.2 shows "1"; the label only leaves the
        // digits when TweenCallBack runs.
        tipText.text = Mathf.CeilToInt(secCountdown) + "";
    }

    public void TweenCallBack()
    {
        tipText.text = "不了，谢谢";
        noThanksBtn.interactable = true;
    }

    public void AD()
    {
        VoiceManager.Instance.PlayClick();

        if (GameAwake.Instance.KeyAd)
        {
            UnityEngine.Debug.Log("AD 8 Car");
            // ADOK is passed as the callback, so the reward is granted only when AdControl invokes
            // it.
            AdControl.Instance.ShowRwAd("eight_car_cash_video", ADOK);
        }
        else
        {
            ADOK();
        }
    }

    public void ADOK()
    {

        //领取红包
        UpdateUI();

        // OPENHB_PAGE makes GetMoneyPage.Back clear the new-red-bag flag and return to the start
        // page.
        GetMoneyPage.typeQuit = UIPanelType.OPENHB_PAGE;
        UIManager.Instance.PushPanel(UIPanelType.GETMONEY_PAGE);
    }

    public void Back2FP()
    {
        VoiceManager.Instance.PlayClick();

        Back2FPOK();
    }

    public void Back2FPOK()
    {
        GameManager.Instance.ClearScene();
        UIManager.Instance.PushPanel(UIPanelType.START_PAGE);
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

    public void UpdateUI()
    {
        // Rounded to two decimals and floored at 0.01; for example, a draw of 0.004 rounds to 0.00
        // and becomes 0.01.
        hbNum = (float)GameData.Dynamic.RandomHB();
        hbNum = (float)Math.Round(hbNum, 2);
        if(hbNum < 0.01)
        {
            hbNum = 0.01f;
        }
        // The static fields are set before SetText, which reads GetMoneyPage.hbNum. ADOK calls
        // this before the push, so the page already holds the amount and title when it shows.
        GetMoneyPage.keyADRW = "eight_car_cash_double_video";
        GetMoneyPage.hbNum = hbNum;
        GameData.Dynamic.HB += hbNum;

        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().SetText("购车红包");
    }
}
