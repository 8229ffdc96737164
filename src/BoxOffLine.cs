/*
 * Pays the gold earned while the game was closed. The amount is computed from the cars on the
 * board and paid once on start, and the two buttons pay one or two more multiples, through a
 * rewarded video when ads are on. Hiding the box opens the sign-in page when it is due.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Numerics;
using DG.Tweening;

public class BoxOffLine : Box
{
    public long numGold;
    public Button btn3Reward;
    public Button btn2Reward;
    public TextMeshProUGUI textReward;
    public override void OnStart()
    {
        base.OnStart();
        ComputeReward();
        textReward.text = MathTool.ToFEString((float)numGold);
        btn2Reward.onClick.AddListener(Get2Reward);
        btn3Reward.onClick.AddListener(Get3Reward);
        // The base amount is paid as soon as the box starts, so the 2 and 3 buttons only add one
        // or two extra multiples, giving totals of 2x and 3x.
        GetReward(1);
    }

    public override void AfterShow()
    {
        base.AfterShow();

        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.RecordEvent("offline_show", "");
            GameData.Dynamic.UM.data.offline_show++;
            GameData.Dynamic.UM.SaveUM();
        }
    }

    public override void AfterHide()
    {
        base.AfterHide();
        ShowSignPanel();
    }

    void ShowSignPanel()
    {
        // The sign page opens only when no new red bag is pending and the last sign-in fell on a
        // calendar day other than today.
        if (!GameData.Dynamic.newRedBag)
        {
            if (DateTime.Now.Date != GameData.Dynamic.timeLastSign.Date)
            {
                SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.SIGN_PAGE);
                return;
            }
        }
    }

    public void ComputeReward()
    {
        long numGold = 0;
        // Only cells holding values 1 to 99 count as cars, and the value indexes the synthesis
        // table one-based.
        foreach (var item in GameData.Dynamic.cells)
        {
            //item>0则cell有车
            if (item > 0)
            {
                if (item < 100)
                {
                    ModelSynthetize ms = GameData.Static.tabSynthetize.data[item - 1];

                    // Offline time is capped at 28800 s, and the part of it covered by the
                    // remaining double-reward time earns at 2x. Each car pays output_gold_second
                    // once per gold_interval milliseconds. Example: 10000 s offline with 3000 s of
                    // double time and a 2000 ms interval gives 3500 normal payouts plus 1500
                    // doubled ones.
                    float secOffline = Mathf.Min(GameData.Dynamic.secOffLine, 28800f);
                    float secDoubleTime = GameData.Dynamic.secDoubleReward > secOffline ? secOffline : GameData.Dynamic.secDoubleReward;
                    secOffline -= secDoubleTime;

                    float rate_gold = ms.gold_interval / 1000f;
                    numGold += (long)(secOffline / rate_gold * MathTool.ToFEfloat(ms.output_gold_second));
                    numGold += (long)(secDoubleTime / rate_gold * MathTool.ToFEfloat(ms.output_gold_second)) * 2;
                }
            }
        }
        this.numGold = numGold;

        // The double-reward timer is reduced by the uncapped offline seconds and floored at zero,
        // then saved and pushed to the double-reward panel's timer text.
        GameData.Dynamic.secDoubleReward = (GameData.Dynamic.secOffLine > GameData.Dynamic.secDoubleReward) ?
            0 : (int)(GameData.Dynamic.secDoubleReward - GameData.Dynamic.secOffLine);
        GameData.Dynamic.SaveSecDoubleReward();

        SingleMonoBehaviour<UIManager>.Instance.FindPanle<BoxDoubleReward>(UIPanelType.DOUBLEREWARD_PAGE).SetTextTime(GameData.Dynamic.secDoubleReward);
    }

    public void Get2Reward()
    {
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.ShowRwAd("lxjl_video", Get2RewardOK);
        }
        else
        {
            Get2RewardOK();
        }
        
    }

    public void Get2RewardOK()
    {
        GetReward(1);
        Hide();
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.RecordEvent("offline_double", "");
            GameData.Dynamic.UM.data.offline_double++;
            GameData.Dynamic.UM.SaveUM();
        }
    }

    public void Get3Reward()
    {
        // Like the double reward, the triple one needs the rewarded video when ads are on.
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.ShowRwAd("lxjl_video", () =>
            {
                GetReward(2);
                Hide();
            });
            return;
        }
        GetReward(2);

        Hide();
    }

    public void GetReward(int rate)
    {
        // Clearing the offline seconds means a later ComputeReward starts from zero, while every
        // call here pays the same stored numGold.
        GameData.Dynamic.secOffLine = 0;
        GameData.Dynamic.Gold += rate * numGold;
        SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).bottom.RefreshBtnBuyCar();
        SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).RefreshUI();
        Coins_Flower.Instance.PlayCoinAni();
    }

    void Update()
    {

    }
}
