/*
 * Shows the newly unlocked car's sprite with a countdown before the close button appears. Its
 * reward button goes through an optional rewarded video to GetRewardOK. That rounds a random
 * amount, adds it to GameData.Dynamic.HB, sets up the GetMoneyPage buttons and statics, and pushes
 * that page. Closing the page shows an interstitial when ads are on.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class UnlockCarPage : Box
{
    /// <summary>
    /// One-based car level, the one UIParkingLot sets on UnlockCarNoHBPage before the unlock page
    /// opens; OnEnter indexes sprCars with lvCar-1, so 0 or a value past the list throws.
    /// </summary>
    public static int lvCar => UnlockCarNoHBPage.lvCar;

    /// <summary>
    /// Reset to false on each OnEnter and set true only once the reward has been granted.
    /// </summary>
    public bool keyWatchAD;
    public float secCountdown;
    public float secCountdownMax;

    public Text textCountdown;
    public Image imgCar;
    public Image imgCountdown;
    public Button btnHB;

    public List<Sprite> sprCars;
    public float hbNum ;

    public override void OnStart()
    {
        base.OnStart();
        btnHB.onClick.AddListener(GetReward);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        keyWatchAD = false;
        imgCar.sprite = sprCars[lvCar-1];
        // Close stays hidden until the countdown tween in AfterShow completes.
        btnClose.gameObject.SetActive(false);
        imgCountdown.gameObject.SetActive(true);
    }

    public override void AfterShow()
    {
        base.AfterShow();
        secCountdown = secCountdownMax;

        imgCountdown.fillAmount = 0;

        // Tweens secCountdown from secCountdownMax down to 0 over the same number of seconds.
        // SetUpdate(false) ties it to scaled time, and on completion the close button appears and
        // the countdown image hides.
        DOTween.To(() => secCountdown, (x) => secCountdown = x, 0, secCountdown).SetUpdate(false).OnUpdate(() => { textCountdown.text = ""; }).OnComplete(
           () => { btnClose.gameObject.SetActive(true); imgCountdown.gameObject.SetActive(false); });
    }

    public override void AfterHide()
    {
        base.AfterHide();
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.ShowIntAd("new_car");
        }

        // When the unlocked car is level 2, the two_open event is recorded with the current level
        // on close; GetReward records the same event on the reward path.
        if (GameData.Dynamic.LVCar == 2)
        {
            string s = GameData.Dynamic.Level + "";
            AdControl.Instance.RecordEvent("two_open", s);
            
        }
    }

    public void GetReward()
    {
        if (GameData.Dynamic.LVCar == 2)
        {
            // Sets the static flag on GetMoneyPage before that page is pushed.
            GetMoneyPage.keyNewCarLV2 = 1;
            
            string s = GameData.Dynamic.Level + "";
            AdControl.Instance.RecordEvent("two_open", s);
            
        }


        // With ads on, the reward is granted only through the rewarded-video callback.
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.ShowRwAd("new_car_cash_video", GetRewardOK);
        }
        else
        {
            GetRewardOK();
        }
        
    }

    public void GetRewardOK()
    {
        keyWatchAD = true;

        UpdateUI();

        // These statics are read by GetMoneyPage, so they are set before the push; the
        // double-reward video uses its own ad key.
        GetMoneyPage.typeQuit = UIPanelType.NONE_PAGE;
        GetMoneyPage.keyADRW = "new_car_cash_double_video";
        SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.GETMONEY_PAGE);

    }

    public void UpdateUI()
    {

        hbNum = (float)GameData.Dynamic.RandomHB();
        // Rounds to cents with a floor of 0.01. A draw of 0.126 becomes 0.13, while 0.004 rounds
        // to 0 and is raised to 0.01.
        hbNum = (float)Math.Round(hbNum, 2);


        if (hbNum < 0.01)
        {
            hbNum = 0.01f;
        }

        // Only back and double are offered on the money page; super, replay and cash-out are
        // hidden.
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnBack.gameObject.SetActive(true);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnDouble.gameObject.SetActive(true);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnSuper.gameObject.SetActive(false);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btn2Play.gameObject.SetActive(false);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnGetCash.gameObject.SetActive(false);

        GetMoneyPage.hbNum = hbNum;
        // The amount is credited to the balance here, before the money page is shown.
        GameData.Dynamic.HB += hbNum;

        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().SetText("新车红包");

        AdControl.Instance.RecordEvent("new_car_cash_video", "");

    }

}
