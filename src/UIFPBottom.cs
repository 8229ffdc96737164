/*
 * Drives the bottom bar of the game screen. Each frame it compares the gold total with a cached
 * copy; when they differ, it recomputes the level of the next car to buy, saves that level, and
 * redraws the buy button's sprite, price and purchase progress. Buying goes through BuyCarOK,
 * which takes an empty parking cell, spends the price, recomputes the next car and refreshes the
 * main panel, and it may open an upgrade prompt. The double-reward feature keeps at most one
 * production coroutine in coroutineDoubleProduceGold; StopDoubleReward clears it. A countdown that
 * gates the upgrade prompt is also ticked each frame.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Numerics;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
/// <summary>
/// ui第一人称游戏界面的下部
/// </summary>
public class UIFPBottom : MonoBehaviour
{
    /// <summary>
    /// 下一辆车的等级
    /// </summary>
    public int lvNextCar;
    /// <summary>
    /// 显示车辆升级提示框的等级；当玩家拥有的车辆大于这个等级时，有一定的几率弹出提示框。
    /// 为了让玩家理解车辆的升级收益，当玩家拥有一辆LV10的汽车时，后续有一定的几率提示玩家合成等级更高汽车。
    /// </summary>
    public int lvShowUpCarLVBox;
    /// <summary>
    /// 购买同种车辆的次数
    /// </summary>
    public int numSameCarBought;
    /// <summary>
    /// 购买同种车辆的次数上限
    /// </summary>
    public int numSameCarBuyMax;
    /// <summary>
    /// 购买下一辆车的价格
    /// </summary>
    public float priceNextCar;
    /// <summary>
    /// 显示提示框的倒计时
    /// </summary>
    public float secShowUpCarLVBox;
    /// <summary>
    /// 显示提示框的倒计时的上限
    /// </summary>
    public float secShowUpCarLVBoxMax;
    /// <summary>
    /// 用于探测金币变化的变量
    /// </summary>
    public BigInteger goldOri;
    /// <summary>
    /// 按钮：双倍奖励
    /// </summary>
    public Button btnDoubleReward;
    /// <summary>
    /// 按钮：购买汽车
    /// </summary>
    public Button btnBuyCar;
    /// <summary>
    /// 按钮：看广告获得金币
    /// </summary>
    public Button btnADBuyGold;
    /// <summary>
    /// 按钮：商店
    /// </summary>
    public Button btnStore;
    /// <summary>
    /// 图像：汽车图标
    /// </summary>
    public Image imgBtnBuyCar;
    /// <summary>
    /// 图像：购买汽车的进度条
    /// </summary>
    public Image imgBtnBuyCarProgress;
    /// <summary>
    /// TMP文字：购买汽车的价格
    /// </summary>
    public TextMeshProUGUI textBtnBuy;
    /// <summary>
    /// TMP文字：购买同种汽车的次数
    /// </summary>
    public TextMeshProUGUI textSameCarBought;
    /// <summary>
    /// TMP文字：双倍奖励的倒计时
    /// </summary>
    public TextMeshProUGUI textBtnDoubleReward;
    /// <summary>
    /// 协程对象：双倍收益
    /// </summary>
    public Coroutine coroutineDoubleProduceGold;
    /// <summary>
    /// 游戏对象：出售车辆的特效（由特效池进行管理）
    /// </summary>
    public EffAutoDisable effSell;
    /// <summary>
    /// 自定义类：出售区域
    /// </summary>
    public UIAreaSell areaSell;
    /// <summary>
    /// 图像列表（车辆）
    /// </summary>
    public List<Sprite> sprCars;
    /// <summary>
    /// 格式化字符串：购买同种车辆的次数
    /// </summary>
    public static string STR_SAME_CAR_BOUGHT = "{0}/{1}";
    /// <summary>
    /// 1.获得最新的下一辆车的等级
    /// 2.绑定按钮事件
    /// 3.刷新购买按钮的界面
    /// </summary>
    private void Start()
    {
        // Uses the saved level, so the first refresh shows the same car as the last session;
        // RefreshBtnBuyCar indexes sprCars with lvNextCar - 1, so the level must be at least 1.
        lvNextCar = GameData.Dynamic.lvNextCar;

        btnDoubleReward.onClick.AddListener(ShowBoxDoubleReward);
        btnBuyCar.onClick.AddListener(BuyCar);
        btnADBuyGold.onClick.AddListener(ADBuyGold);
        btnStore.onClick.AddListener(ShowStore);

        RefreshBtnBuyCar();
    }

    //双倍收益
    //=======================================================

    /// <summary>
    /// 显示双倍收益的信息框
    /// </summary>
    public void ShowBoxDoubleReward()
    {
        VoiceManager.Instance.PlayClick();
        UIManager.Instance.TFNarrow(btnDoubleReward.transform);
        UIManager.Instance.PushPanel(UIPanelType.DOUBLEREWARD_PAGE);
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).GetComponent<CanvasGroup>().interactable = true;
    }
    /// <summary>
    /// 开始双倍收益
    /// </summary>
    public void StartDoubleProduceGold(BoxDoubleReward box)
    {
        if (GameData.Dynamic.secDoubleReward <= 0)
            return;//如果没有看广告获得收益频率双倍的倒计时，则无法点击按钮

        // The bar shows the remaining seconds as a fraction of one day, so 43200 seconds left
        // fills it halfway.
        box.imgBarFull.fillAmount = GameData.Dynamic.secDoubleReward / 86400f;
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).stage.ShowDoubleReward();
        // The stage effect above is shown on every call, but this guard prevents a second
        // production coroutine from starting while one is running.
        if (null != coroutineDoubleProduceGold)
            return;//如果当前是双倍的状态，则不会进行双倍收益的协程
        coroutineDoubleProduceGold = CoroutineManager.Instance.StartCoroutineDoubleProduceGold(box, this);

        //进入游戏界面读取存档以后开始双倍收益时，需要刷新UI进度条。
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).SetDoubleReward(true);
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).SetGoldSpeed();
    }
    /// <summary>
    /// 获得金币产出的倍率
    /// </summary>
    /// <returns></returns>
    public int GetDoubleRewardRate()
    {
        // The multiplier depends only on the saved countdown being positive, not on whether the
        // coroutine is running.
        return GameData.Dynamic.secDoubleReward > 0 ? 2 : 1;
    }
    /// <summary>
    /// 结束双倍收益
    /// </summary>
    public void StopDoubleReward()
    {
        // Resets the label to "X2" and then clears the coroutine reference, so a later
        // StartDoubleProduceGold can start a new one.
        SetDoubleRewardCountdown(0);
        if(null != coroutineDoubleProduceGold)
            CoroutineManager.Instance.MyStopCoroutine(coroutineDoubleProduceGold);
        coroutineDoubleProduceGold = null;
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).SetDoubleReward(false);
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).SetGoldSpeed();
    }



    //购买车辆
    //=======================================================

    /// <summary>
    /// 刷新购买按钮的界面
    /// </summary>
    public void RefreshBtnBuyCar()
    {
        imgBtnBuyCar.sprite = sprCars[lvNextCar - 1];
        SetNextCarPrice();
        textBtnBuy.text = MathTool.ToFEString(priceNextCar);

        //如果金币不够购买下一辆车辆，取消按钮可用
        if ((BigInteger)priceNextCar > GameData.Dynamic.Gold)
        {
            btnADBuyGold.gameObject.SetActive(true);
            imgBtnBuyCar.gameObject.SetActive(false);
        }
        else
        {
            btnADBuyGold.gameObject.SetActive(false);
            imgBtnBuyCar.gameObject.SetActive(true);
        }

        SetBuyCarProgress();
    }
    /// <summary>
    /// 获得下一辆车的等级
    /// </summary>
    public void GetNextCar()
    {
        // Types A and D use the affordability and value search, and E uses a fixed offset. Any
        // other type leaves lvNextCar unchanged, but it is still saved.
        switch (GameManager.Instance.TYPE_CALCULATION)
        {
            case TypeCalculation.A:
            case TypeCalculation.D:
                GetNextCarLVCalculation4();
                break;
            case TypeCalculation.E:
                GetNextCarLVCalculation5();
                break;
        }
        GameData.Dynamic.SaveNextCar(lvNextCar);
    }
    /// <summary>
    /// 设置下一辆车辆的等级（当拥有车辆为LV10时的算法）
    /// 这是在不考虑性价比的情况下采用的算法，和设置具象化车辆的方式很相似。
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    void GetNextCarLVCalculation3(int min, int max)
    {
        //初始化一个最低等级
        lvNextCar = min;

        //在最低等级和最高等级之间不断设置下一辆车，直到最高等级
        for (var i = min; i < max; i++)
        {
            // Price divided by output per second, which gives the price of each unit of output for
            // level i, compared with the same figure for level i + 1.
            float priceNowLoss = GetCarPrice(i) / MathTool.ToFEfloat(GameData.Static.tabSynthetize.data[i - 1].output_gold_second);
            float priceNextLoss = GetCarPrice(i + 1) / MathTool.ToFEfloat(GameData.Static.tabSynthetize.data[i - 1 + 1].output_gold_second);
            lvNextCar = priceNowLoss < priceNextLoss ? i : i + 1;
        }
    }
    /// <summary>
    /// 设置下一辆车辆的等级
    /// 价格从小到大排序列表，然后从列表里选目标等级
    /// 价格相同时选择等级高的（毕竟需要计算购买限制）
    /// </summary>
    void GetNextCarLVCalculation4()
    {
        // This default is kept whenever no level in the window below is affordable.
        lvNextCar = GetLVStoreADBuyCar();

        //车辆数为少于等于3辆时，设置目标车辆等级为1级
        if (GameData.Dynamic.LVCar <= 3)
        {
            lvNextCar = 1;
            return;
        }

        //从已拥有最低等级循环至最高等级
        int min = Mathf.Max(0, GameData.Dynamic.LVCar - 4);
        int max = Mathf.Max(0, GameData.Dynamic.LVCar - 2);

        //表达小于当前车价的车辆的等级
        List<int> list = new List<int>();
        for (var i = min; i < max + 1; i++)
        {
            //保证所选择目标车辆等级低于当前玩家拥有的汽车等级
            if ((float)GameData.Dynamic.Gold >= GetCarPrice(i + 1))
            {
                list.Add(i);
            }
        }
        //大于0时，说明玩家有资格购买比当前拥有的车辆一级的车辆
        if (list.Count > 0)
        {
            //计算考虑了性价比的目标等级，相同价格时取较高的等级。
            lvNextCar = list[0] + 1;
            // Starts from the first affordable index. Because the comparison below is strict, a
            // tie in value keeps the earlier, lower level; the result is stored as index + 1
            // because levels start at 1.
            float costPerformance = GetCostPerformance(list[0]);
            foreach (var i in list)
            {
                float cp = GetCostPerformance(i);
                if (cp > costPerformance)
                {
                    costPerformance = cp;
                    lvNextCar = i + 1;
                }
            }
        }
    }
    /// <summary>
    /// 设置下一辆车辆的等级
    /// </summary>
    void GetNextCarLVCalculation5()
    {
        //从6等级开始，目标等级为当前要求等级-6
        lvNextCar = Mathf.Max(1, GameData.Dynamic.LVCar - 6);
    }
    /// <summary>
    /// 获得性价比
    /// </summary>
    /// <param name="idx">车辆等级的索引，0~49</param>
    /// <returns>下一级别的性价比。性价比计算方式：当前产量 / （当前级别的等级价格 * 下一级车辆的制造价格）</returns>
    public float GetCostPerformance(int idx)
    {
        // Divides output by the interval percentage times the current price of the same level. For
        // example, output 200, interval 50 (0.5) and price 1000 give 200 / 500 = 0.4.
        float cp = MathTool.ToFEfloat(GameData.Static.tabSynthetize.data[idx].output_gold_second);
        float upgradeConsume = GameData.Static.tabSynthetize.data[idx].gold_interval / 100f;
        float priceOfNextCarNow = GetCarPrice(idx + 1);
        return cp / (upgradeConsume * priceOfNextCarNow);
    }
    /// <summary>
    /// 获得下一辆车辆的价格
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public float GetCarPrice(int lv)
    {
        //计算基础和增幅
        float priceBase = MathTool.ToFEfloat(GameData.Static.tabSynthetize.data[lv - 1].buy_gold);
        // The price grows geometrically with the number of cars of this level already bought; a
        // base of 100, add_gold of 1.1 and two purchases give 100 × 1.1² = 121.
        float priceAdd = Mathf.Pow(GameData.Static.tabSynthetize.data[lv - 1].add_gold, GameData.Dynamic.numsCarBuy[lv - 1]);
        return priceBase * priceAdd;
    }
    /// <summary>
    /// 获得通过商店中全屏广告最低等级 
    /// </summary>
    /// <returns>车辆等级 </returns>
    public int GetLVStoreADBuyCar()
    {
        // Result is 1 for LVCar up to 2, LVCar - 1 for LVCar 3 through 43, and a cap of 43 above
        // that. For example, 20 gives 19 and 50 gives 43.
        if (GameData.Dynamic.LVCar <= 2)
        {
            return 1;
        }
        else if (GameData.Dynamic.LVCar > 2 && GameData.Dynamic.LVCar <= 43)
        {
            return GameData.Dynamic.LVCar - 1;
        }
        else
        {
            return 43;
        }
    }
    /// <summary>
    /// 设置下一辆车的价格
    /// </summary>
    public void SetNextCarPrice()
    {
        priceNextCar = GetCarPrice(lvNextCar);
    }
    /// <summary>
    /// 购买车辆
    /// </summary>
    public void BuyCar()
    {
        UIManager.Instance.TFNarrow(btnBuyCar.transform);
        // Recomputes the price first, so purchases since the last refresh are included before the
        // gold check.
        SetNextCarPrice();
        if (!GameData.Dynamic.HaveVacancyCell())
        {
            SpawnPoolManager.Instance.GetEffTip().GetComponent<EffTip>().Show(EffTip.STR_FULL, UnityEngine.Vector3.zero,
                UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).transform);
            return;
        }
        // When gold is short, the click does nothing and gives no feedback.
        if ((float)GameData.Dynamic.Gold < priceNextCar)
        {
            return;
        }
        else
        {
            VoiceManager.Instance.PlayClick();
            BuyCarOK(priceNextCar);
        }
    }
    /// <summary>
    /// 看广告观看车辆驾驶
    /// </summary>
    public void ADBuyCar()
    {
        if (!GameData.Dynamic.HaveVacancyCell())
        {
            SpawnPoolManager.Instance.GetEffTip().GetComponent<EffTip>().Show(EffTip.STR_FULL, UnityEngine.Vector3.zero,
                UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).transform);
            return;
        }
        else
        {
            // With ads enabled, the free car is granted only from the reward-ad callback;
            // otherwise it is granted at once. Both paths pay a price of 0.
            if (GameAwake.Instance.KeyAd)
            {
                AdControl.Instance.ShowRwAd("gold_video", () =>
                {
                    BuyCarOK(0);
                });
            }
            else
            {
                BuyCarOK(0);
            }
        }
    }
    /// <summary>
    /// 看广告获得金币
    /// </summary>
    public void ADBuyGold()
    {
        // Only opens the gold offer; any ad is left to the panel that opens.
        BuyGoldOK();
    }
    /// <summary>
    /// 购买车辆成功
    /// </summary>
    /// <param name="price">车价</param>
    public void BuyCarOK(float price)
    {
        // Counts every purchase, free ones included; the only reset shown here is in Buy8CarHBOK.
        numSameCarBought++;

        //新手教程
        if (GameData.Dynamic.keyNewPlayer == 1)
        {
            // Moves the tutorial flag past 1 so this step runs only once, and the Guide event is
            // recorded only while its counter is 0.
            GameData.Dynamic.keyNewPlayer++;
            GameData.Dynamic.SaveNewPlayer();
            if (GameAwake.Instance.KeyAd && GameData.Dynamic.UM.data.Guide == 0)
            {
                AdControl.Instance.RecordEvent("Guide", "1");
                GameData.Dynamic.UM.data.Guide++;
                GameData.Dynamic.UM.SaveUM();
            }
        }

        VoiceManager.Instance.PlayClick();

        //索引从0开始，等级从1开始
        int idx = GameData.Dynamic.GetVacancyCell();
        // Saves the bought level because GetNextCar overwrites lvNextCar.
        int lvCache = lvNextCar;
        GameData.Dynamic.BuyCar(idx, lvNextCar, (BigInteger)price);

        GetNextCar();

        RefreshBtnBuyCar();

        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).RefreshUI();
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).ShowGuideBlendCar();
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).sideBar.RefreshRedPointer();

        //避免在播放刷新界面的特效，没有可用车位，报错
        UICarParking car = UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).parkingLot.cells[idx].GetComponentInChildren<UICarParking>();
        // The prompt needs five things: a car in the cell, LVCar above the threshold, a bought
        // level at least three below LVCar, the cooldown at exactly 0, and a 25% roll (an int
        // 0..99 below 25). For example, LVCar 12 with a level-8 purchase qualifies, because 8 <
        // 10.
        if (null != car && GameData.Dynamic.LVCar > lvShowUpCarLVBox && lvCache < GameData.Dynamic.LVCar - 2 && secShowUpCarLVBox == 0 && Random.Range(0, 100) < 25)
        {
            BoxCarUpgrade.car = car;
            UIManager.Instance.PushPanel(UIPanelType.CARUPGRADE_PAGE);
        }
    }
    /// <summary>
    /// 获得金币成功
    /// </summary>
    public void BuyGoldOK()
    {
        // The gold offer is five times the current price of level LVCar - 2, and of level 1 while
        // LVCar is below 3.
        BoxBuyGold.num = GetCarPrice(Mathf.Max(1, GameData.Dynamic.LVCar - 2)) * 5;
        // Set before PushPanel so the panel can read the amount when it opens.
        UIManager.Instance.PushPanel(UIPanelType.BUY_GOLD);
    }
    /// <summary>
    /// 购买八辆车界面按下确认按钮
    /// </summary>
    public void Buy8CarHBOK()
    {
        // BuyCarOK increments the counter and redraws the progress before the counter is set back
        // to 0 below.
        BuyCarOK(priceNextCar);
        UIManager.Instance.PushPanel(UIPanelType.GET_8CARPAGE);
        //重置为下一辆车需要的次数
        numSameCarBought = 0;
    }
    /// <summary>
    /// 展开商店面板
    /// </summary>
    public void ShowStore()
    {
        VoiceManager.Instance.PlayClick();
        UIManager.Instance.TFNarrow(btnStore.transform);
        UIManager.Instance.PushPanel(UIPanelType.STORE_PAGE);
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).GetComponent<CanvasGroup>().interactable = true;
    }
    /// <summary>
    /// 展示出售车辆的特效
    /// </summary>
    public void ShowEffSell()
    {
        // Returns early when no effect is assigned, so selling still works.
        if (null == effSell)
        {
            return;
        }
        effSell.Show();
    }
    /// <summary>
    /// 设置购买汽车的进度
    /// </summary>
    public void SetBuyCarProgress()
    {
        // For example, 3 of 8 shows "3/8" and tweens the fill to 0.375 over 0.1 seconds.
        textSameCarBought.text = string.Format(STR_SAME_CAR_BOUGHT, numSameCarBought, numSameCarBuyMax);
        imgBtnBuyCarProgress.DOFillAmount(numSameCarBought / (float)numSameCarBuyMax, 0.1f);
    }
    /// <summary>
    /// 设置双倍收益的倒计时
    /// </summary>
    public void SetDoubleRewardCountdown(int sec)
    {
        // A value of 0 means no countdown, so the button shows the multiplier label instead.
        if (sec == 0)
        {
            textBtnDoubleReward.text = "X2";
        }
        else
        {
            // Whole minutes, hours included; the seconds are not zero-padded, so 3725 seconds
            // shows as "62:5".
            int m = sec / 60;
            // Whole minutes, with hours included; seconds are not zero-padded, so 3725 seconds
            // shows as "62:5".
            int s = sec % 60;
            textBtnDoubleReward.text = string.Format("{0}:{1}", m, s);
        }
    }
    //玩家拥有的车辆数发生变,拥有的金钱发生变化
    //=======================================================
    private void Update()
    {
        //设置下一辆车的等级
        GoldChangeUpdate();

        //显示车辆升级提示框
        ShowUpCarLVBox();
    }
    /// <summary>
    /// 金币发生变化时，重新计算下一辆车并刷新购买按钮
    /// </summary>
    public void GoldChangeUpdate()
    {
        // goldOri starts at zero, so any saved non-zero gold triggers a recompute on the first
        // frame; after that, every change, including increases from production, triggers one.
        if (goldOri != GameData.Dynamic.Gold)
        {
            GetNextCar();
            RefreshBtnBuyCar();
            goldOri = GameData.Dynamic.Gold;
        }
    }
    //车辆升级提示框
    //=======================================================
    /// <summary>
    /// 显示汽车升级提示框
    /// </summary>
    public void ShowUpCarLVBox()
    {
        if (secShowUpCarLVBox > 0)
        {
            // Clamps to exactly 0 instead of letting the value go negative, because BuyCarOK opens
            // the prompt only when this equals 0.
            if (secShowUpCarLVBox > Time.deltaTime)
            {
                secShowUpCarLVBox -= Time.deltaTime;
            }
            else
            {
                secShowUpCarLVBox = 0;
            }
        }
    }
}
