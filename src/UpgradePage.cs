/*
 * Gives the reward for a player level-up. GetReward plays a rewarded video when ads are on, then
 * GetRewardOK draws a random amount in UpdateUI. That amount is credited to GameData.Dynamic.HB
 * and stored in GetMoneyPage before the money page is pushed. Closing this page shows an
 * interstitial when ads are on.
 */
using UnityEngine;
using UnityEngine.UI;


using TMPro;
using System;

public class UpgradePage : Box
{
    public Button btnGetReward;
    public TextMeshProUGUI textLV;
    public float hbNum ;
    

    public override void OnStart()
    {
        base.OnStart();
        btnGetReward.onClick.AddListener(GetReward);
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void AfterShow()
    {
        base.AfterShow();
    }

    public override void AfterHide()
    {
        base.AfterHide();
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.ShowIntAd("person_level_up");
        }
    }

    public void GetReward()
    {
        // Without ads the reward is granted immediately; with ads only the video callback grants
        // it.
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.ShowRwAd("person_level_up_cash_video", GetRewardOK);
        }
        else
        {
            GetRewardOK();
        }
        
    }

    public void GetRewardOK()
    {
        UpdateUI();

        // Set before the push because GetMoneyPage reads these statics once it opens.
        GetMoneyPage.typeQuit = UIPanelType.NONE_PAGE;
        GetMoneyPage.keyADRW = "person_level_up_cash_double_video";
        SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.GETMONEY_PAGE);

    }

    public void UpdateUI()
    {
        hbNum = (float)GameData.Dynamic.RandomHB();

        // Rounds to two decimals with a minimum of 0.01, so a draw of 0.003 pays 0.01.
        hbNum = (float)Math.Round(hbNum, 2);


        if (hbNum < 0.01)
        {
            hbNum = 0.01f;
        }

        // The money page offers back and double only; super, replay and cash-out stay hidden.
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnBack.gameObject.SetActive(true);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnDouble.gameObject.SetActive(true);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnSuper.gameObject.SetActive(false);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btn2Play.gameObject.SetActive(false);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnGetCash.gameObject.SetActive(false);

        GetMoneyPage.hbNum = hbNum;
        // The reward is added to the balance before the money page appears, whatever the player
        // then chooses there.
        GameData.Dynamic.HB += hbNum;
        Debug.Log("升级红包余额" + GameData.Dynamic.HB);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().SetText("升级红包");


    }
}
