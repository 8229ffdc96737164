/*
 * Shows a reward box whose title and visible content group depend on the static typeAward, which
 * callers set before the box opens. When the box finishes hiding, AfterHide grants the matching
 * reward and then refreshes the turntable page. Gold rewards pay every placed car's income for a
 * fixed number of seconds. CarOutputExpedite extends the double-output timer and starts doubled
 * production. WinRewardDouble doubles the level-win gold rate.
 */
using DG.Tweening;
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;

public class GetAwardPage : Box
{

    /// <summary>
    /// The Gold entries map in GetAward to hours times 3600 seconds; for example, Gold48H pays 48 *
    /// 3600 = 172800 seconds of income.
    /// </summary>
    public enum AwardType
    {
        CarOutputExpedite = 0, //汽车产出加速
        WinRewardDouble = 1, //通关奖励翻倍
        Gold1H = 2, //1小时金币收益
        Gold4H = 3, //4小时
        Gold8H = 4, //8小时
        Gold12H = 5, //12小时
        Gold15H = 6, //15小时
        Gold18H = 7, //18小时
        Gold24H = 8, //24小时
        Gold32H = 9, //32小时
        Gold48H = 10, //48小时
    }

    /// <summary>
    /// Static, and read both in OnEnter and again in GetAward after hiding, so it must keep its
    /// value from opening until the box hides.
    /// </summary>
    public static AwardType typeAward;

    //标题
    public Text awardType;
    //内容
    public GameObject goGold;
    public GameObject goExpedite;
    public GameObject goDoubling;

    public override void OnEnter()
    {
        base.OnEnter();
        // Each listed case turns on exactly one of the three content groups and sets the title. A
        // value not listed leaves the groups and title as the last opening left them.
        switch (typeAward)
        {
            case AwardType.CarOutputExpedite:
                Debug.Log("翻倍奖励");
                goGold.gameObject.SetActive(false);
                goExpedite.gameObject.SetActive(true);
                goDoubling.gameObject.SetActive(false);

                awardType.text = "翻倍奖励";
                break;

            case AwardType.WinRewardDouble:
                Debug.Log("通关奖励翻倍");
                goGold.gameObject.SetActive(false);
                goExpedite.gameObject.SetActive(false);
                goDoubling.gameObject.SetActive(true);

                awardType.text = "通关奖励翻倍";
                break;

            case AwardType.Gold1H:
                Debug.Log("1小时金币收益");
                goGold.gameObject.SetActive(true);
                goExpedite.gameObject.SetActive(false);
                goDoubling.gameObject.SetActive(false);

                awardType.text = "1小时金币收益";
                break;

            case AwardType.Gold4H:
                Debug.Log("4小时金币收益");
                goGold.gameObject.SetActive(true);
                goExpedite.gameObject.SetActive(false);
                goDoubling.gameObject.SetActive(false);

                awardType.text = "4小时金币收益";
                break;

            case AwardType.Gold8H:
                Debug.Log("8小时金币收益");
                goGold.gameObject.SetActive(true);
                goExpedite.gameObject.SetActive(false);
                goDoubling.gameObject.SetActive(false);

                awardType.text = "8小时金币收益";
                break;

            case AwardType.Gold12H:
                Debug.Log("12小时金币收益");
                goGold.gameObject.SetActive(true);
                goExpedite.gameObject.SetActive(false);
                goDoubling.gameObject.SetActive(false);

                awardType.text = "12小时金币收益";
                break;

            case AwardType.Gold15H:
                Debug.Log("15小时金币收益");
                goGold.gameObject.SetActive(true);
                goExpedite.gameObject.SetActive(false);
                goDoubling.gameObject.SetActive(false);

                awardType.text = "15小时金币收益";
                break;

            case AwardType.Gold18H:
                Debug.Log("18小时金币收益");
                goGold.gameObject.SetActive(true);
                goExpedite.gameObject.SetActive(false);
                goDoubling.gameObject.SetActive(false);

                awardType.text = "18小时金币收益";
                break;

            case AwardType.Gold24H:
                Debug.Log("24小时金币收益");
                goGold.gameObject.SetActive(true);
                goExpedite.gameObject.SetActive(false);
                goDoubling.gameObject.SetActive(false);

                awardType.text = "24小时金币收益";
                break;

            case AwardType.Gold32H:
                Debug.Log("32小时金币收益");
                goGold.gameObject.SetActive(true);
                goExpedite.gameObject.SetActive(false);
                goDoubling.gameObject.SetActive(false);

                awardType.text = "32小时金币收益";
                break;

            case AwardType.Gold48H:
                Debug.Log("48小时金币收益");
                goGold.gameObject.SetActive(true);
                goExpedite.gameObject.SetActive(false);
                goDoubling.gameObject.SetActive(false);

                awardType.text = "48小时金币收益";
                break;
        }
    }

    public override void AfterHide()
    {
        base.AfterHide();
        // Granting on hide ties the reward to the box closing, and it uses the typeAward still set
        // from opening.
        GetAward();
    }

    private void GetAward()
    {
        switch (typeAward)
        {
            case AwardType.CarOutputExpedite:
                Debug.Log("收益加速");
                DoubleRewardOK();
                break;

            case AwardType.WinRewardDouble:
                Debug.Log("翻倍通关奖励");
                //翻倍通关奖励
                GameManager.Instance.rateWinGold *= 2;
                break;

            case AwardType.Gold1H:
                Debug.Log("1小时金币收益");
                // 3600 seconds is one hour; GetProfit turns it into gold from the cars on the
                // board.
                GetProfit(3600);
                Coins_Flower.Instance.PlayCoinAni();
                break;

            case AwardType.Gold4H:
                Debug.Log("4小时金币收益");
                GetProfit(14400);
                Coins_Flower.Instance.PlayCoinAni();
                break;

            case AwardType.Gold8H:
                Debug.Log("8小时金币收益");
                GetProfit(28800);
                Coins_Flower.Instance.PlayCoinAni();
                break;

            case AwardType.Gold12H:
                Debug.Log("12小时金币收益");
                GetProfit(43200);
                Coins_Flower.Instance.PlayCoinAni();
                break;

            case AwardType.Gold15H:
                Debug.Log("15小时金币收益");
                GetProfit(54000);
                Coins_Flower.Instance.PlayCoinAni();
                break;

            case AwardType.Gold18H:
                Debug.Log("18小时金币收益");
                GetProfit(64800);
                Coins_Flower.Instance.PlayCoinAni();
                break;

            case AwardType.Gold24H:
                Debug.Log("24小时金币收益");
                GetProfit(86400);
                Coins_Flower.Instance.PlayCoinAni();
                break;

            case AwardType.Gold32H:
                Debug.Log("32小时金币收益");
                GetProfit(115200);
                Coins_Flower.Instance.PlayCoinAni();
                break;

            case AwardType.Gold48H:
                Debug.Log("48小时金币收益");
                GetProfit(172800);
                Coins_Flower.Instance.PlayCoinAni();
                break;
        }
        // Runs after every award type, so the turntable page reflects the new gold or timer.
        UIManager.Instance.FindPanle<TurntablePage>(UIPanelType.TURNTABLE_PAGE).RefershUi();
    }

    /// <summary>
    /// Sums income over the board. A cell value from 1 to 99 is a one-based index into
    /// tabSynthetize.data; 0 and values of 100 or more are skipped. Each car pays sec / interval *
    /// output. For example, gold_interval 2000 ms gives 2 s, and with sec 3600 and an output of 5
    /// that yields 3600 / 2 * 5 = 9000.
    /// </summary>
    private void GetProfit(float sec)
    {
        long get = 0;
        foreach (var cell in GameData.Dynamic.cells)
        {
            if (cell > 0 && cell < 100)
            {
                ModelSynthetize carData = GameData.Static.tabSynthetize.data[cell - 1];
                float rewardIntervalSec = carData.gold_interval / 1000f;
                // The cast to long drops each car's fractional gold before it is added to the
                // total.
                get += (long)(sec / rewardIntervalSec * MathTool.ToFEfloat(carData.output_gold_second));
            }
        }
        GameData.Dynamic.Gold += get;
        // Gold changed, so the buy-car button is refreshed to match what is now affordable.
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).bottom.RefreshBtnBuyCar();
        Coins_Flower.Instance.PlayCoinAni();
    }

    public void DoubleRewardOK()
    {
        // Adds MINUTE_SUPPLY_MAX minutes, as seconds, to whatever time remains rather than
        // resetting it, and saves it at once.
        GameData.Dynamic.secDoubleReward += BoxDoubleReward.MINUTE_SUPPLY_MAX * 60; //增加加速奖励时间，期间可领双倍奖励
        GameData.Dynamic.SaveSecDoubleReward();
        GameData.Dynamic.timesDoubleReward++; //增加领取双倍奖励次数
        GameData.Dynamic.SaveTimesDoubleReward();

        // The double-reward panel is pushed, handed to the start page's StartDoubleProduceGold,
        // and then hidden at once with HideQuick.
        UIManager.Instance.PushPanel(UIPanelType.DOUBLEREWARD_PAGE);
        BoxDoubleReward box = UIManager.Instance.FindPanle<BoxDoubleReward>(UIPanelType.DOUBLEREWARD_PAGE);
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).bottom.StartDoubleProduceGold(box);
        box.HideQuick();
    }
}
