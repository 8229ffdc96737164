/*
 * Shows two scrollable lists, tasks and achievements, whose claim states live in
 * GameData.Dynamic.keysTask and keysAchievement. Awake binds each row's Button to a closure
 * carrying that row's index, and OnEnter refreshes both lists and the red dots. Even task rows pay
 * gold directly. Odd task rows and all achievements pay a random amount through UpdateUI and open
 * GetMoneyPage, behind a rewarded ad when KeyAd is set. The two tab buttons scroll the view and
 * toggle each other's interactable state, which RefreshRedPoint also reads.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Numerics;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 任务页面
/// </summary>
public class TaskPage : BasePanel
{
    /// <summary>
    /// Row text: the title on the first line, then a smaller line built from the required count and
    /// the car level.
    /// </summary>
    public static string STR_INFO = "{0}\n<size=21>获得过至少{1}辆{2}级车</size>";

    /// <summary>
    /// Duration in seconds of the tab-switch scroll tween.
    /// </summary>
    public float secScrollRectMoveMax;
    public Button btnBack, btnTask, btnAchievement;
    public ScrollRect scrollRect;

    public GameObject goRedPointTask;
    public GameObject goRedPointAchievement;


    public List<GameObject> gosTask;

    public List<GameObject> gosAchievement;

    protected override void Awake()
    {
        base.Awake();
        btnBack.onClick.AddListener(Back);
        btnTask.onClick.AddListener(ShowTaskPanel);
        btnAchievement.onClick.AddListener(ShowAchievementPanel);

        for (int i = 0; i != gosTask.Count; i++)
        {
            Button btn = gosTask[i].transform.Find("Button").GetComponent<Button>();
            // Passing i as an argument copies it, so each row's listener keeps its own index
            // instead of the final loop value.
            btn.onClick.AddListener(SetTaskGot(i));
        }

        for (int i = 0; i != gosAchievement.Count; i++)
        {
            Button btn = gosAchievement[i].transform.Find("Button").GetComponent<Button>();
            btn.onClick.AddListener(SetAchievementGot(i));
        }
    }

    public UnityEngine.Events.UnityAction SetTaskGot(int index)
    {
        return () =>
        {
            // Even rows pay gold at once, e.g. row 0, while odd rows such as row 1 pay through
            // FinishTaskHB, behind a rewarded ad when KeyAd is set.
            if (index % 2 == 0)
            {
                FinishTaskGold(index);
            }
            else
            {
                if (GameAwake.Instance.KeyAd)
                {
                    AdControl.Instance.ShowRwAd("rw_daliy_video", () =>
                    {
                        FinishTaskHB(index);
                    }, null);
                }
                else
                {
                    FinishTaskHB(index);
                }
            }
        };
    }

    public UnityEngine.Events.UnityAction SetAchievementGot(int index)
    {
        return () =>
        {
            // Every achievement claim goes through the rewarded ad when KeyAd is set;
            // FinishAchievement runs only from its success callback.
            if (GameAwake.Instance.KeyAd)
            {
                AdControl.Instance.ShowRwAd("rw_ach", () =>
                {
                    FinishAchievement(index);
                }, null);
            }
            else
            {
                FinishAchievement(index);
            }
        };
    }

    void Start()
    {

    }

    public override void OnEnter()
    {
        base.OnEnter();
        // Both lists refresh before RefreshRedPoint, because it reads the button active and
        // interactable states they set.
        RefreshTask();
        RefreshAchievement();
        RefreshRedPoint();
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

    public void RefreshTask()
    {
        for (int i = 0; i != gosTask.Count; i++)
        {
            // All task rows share one progress value, numBlendCar against a goal of 5: 3 gives
            // fill 0.6 and text 3/5, while 7 clamps the fill to 1 but the text shows 7/5.
            float value = Mathf.Clamp01(GameData.Dynamic.numBlendCar / 5f);
            Image imagFull = gosTask[i].transform.Find("ImageBar").Find("ImageFull").GetComponent<Image>();
            imagFull.fillAmount = value;
            imagFull.transform.Find("Text (TMP)").GetComponent<TextMeshProUGUI>().text = $"{GameData.Dynamic.numBlendCar}/{5}";

            Button btnGain = gosTask[i].transform.Find("Button").GetComponent<Button>();
            btnGain.interactable = GameData.Dynamic.numBlendCar >= 5;

            // Claimed rows lose their button and move to the end of the list.
            gosTask[i].transform.Find("Button").gameObject.SetActive(!GameData.Dynamic.keysTask[i]);

            if (GameData.Dynamic.keysTask[i])
            {
                gosTask[i].transform.SetAsLastSibling();
            }
        }
    }

    public void RefreshAchievement()
    {
        for (int i = 0; i != gosAchievement.Count; i++)
        {
            string name = GameData.Static.tabAchievement.data[i].title;
            int limit = GameData.Static.tabAchievement.data[i].num;
            int lv = GameData.Static.tabAchievement.data[i].lv;
            // lv is 1-based, so numsCar is read at lv-1; the count is capped at limit, so limit 10
            // with 14 cars shows 10/10 and a full bar.
            int count = Mathf.Min(GameData.Dynamic.numsCar[lv - 1], limit);
            float value = Mathf.Clamp01((float)count / limit);

            gosAchievement[i].transform.Find("TextInfo").GetComponent<TextMeshProUGUI>().text = string.Format(STR_INFO, name, limit, lv);
            Image imagFull = gosAchievement[i].transform.Find("ImageBar").Find("ImageFull").GetComponent<Image>();
            imagFull.fillAmount = value;
            imagFull.transform.Find("Text (TMP)").GetComponent<TextMeshProUGUI>().text = $"{count}/{limit}";

            Button btnGain = gosAchievement[i].transform.Find("Button").GetComponent<Button>();
            btnGain.interactable = count >= limit;

            gosAchievement[i].transform.Find("Button").gameObject.SetActive(!GameData.Dynamic.keysAchievement[i]);

            if (GameData.Dynamic.keysAchievement[i])
            {
                gosAchievement[i].transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// 刷新红点  根据领取红包判断
    /// </summary>
    public void RefreshRedPoint()
    {
        // A dot shows when some row has a visible, clickable button and its tab button is still
        // interactable, meaning that tab isn't the one showing.
        bool key = false;
        foreach (var go in gosTask)
        {
            if (go.transform.Find("Button").gameObject.activeSelf && go.transform.Find("Button").GetComponent<Button>().interactable)
            {
                key = true;
                break;
            }
        }
        goRedPointTask.SetActive(key && btnTask.interactable);

        key = false;
        foreach (var go in gosAchievement)
        {
            if (go.transform.Find("Button").gameObject.activeSelf && go.transform.Find("Button").GetComponent<Button>().interactable)
            {
                key = true;
                break;
            }
        }
        goRedPointAchievement.SetActive(key && btnAchievement.interactable);
    }

    public void Back()
    {
        VoiceManager.Instance.PlayClick();
        UIManager.Instance.BackToLastPanel();
    }

    public void ShowTaskPanel()
    {
        VoiceManager.Instance.PlayClick();
        // Disabled at once so further taps can't restart the tween, and so RefreshRedPoint hides
        // this tab's dot.
        btnTask.interactable = false;
        //左移
        scrollRect.DOHorizontalNormalizedPos(0f, secScrollRectMoveMax)
          .OnComplete(() =>
          {
              btnTask.transform.SetAsLastSibling();
              btnAchievement.interactable = true;
              // Snaps to the exact end position, then brings this tab to the front and re-enables
              // the other tab.
              scrollRect.horizontalNormalizedPosition = 0;
              RefreshRedPoint();
          });
    }

    public void ShowAchievementPanel()
    {
        VoiceManager.Instance.PlayClick();
        btnAchievement.interactable = false;
        //右移
        scrollRect.DOHorizontalNormalizedPos(1f, secScrollRectMoveMax)
          .OnComplete(() =>
          {
              btnAchievement.transform.SetAsLastSibling();
              btnTask.interactable = true;
              scrollRect.horizontalNormalizedPosition = 1;
              RefreshRedPoint();
          });
    }

    #region ...

    public void FinishTaskGold(int idx)
    {
        VoiceManager.Instance.PlayClick();
        // Adds a fixed 20000 gold and saves the claim before refreshing, so RefreshTask already
        // hides the row's button.
        GameData.Dynamic.Gold += 20000;
        GameData.Dynamic.keysTask[idx] = true;
        GameData.Dynamic.SaveKeysTask();

        RefreshTask();

        // Refreshes the start page's UI, side-bar dot and buy-car button so the new gold shows at
        // once.
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).RefreshUI();
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).sideBar.RefreshRedPointer();
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).bottom.RefreshBtnBuyCar();
        Coins_Flower.Instance.PlayCoinAni();
    }

    public void FinishTaskHB(int idx)
    {
        VoiceManager.Instance.PlayClick();
        // Marks and saves the claim first; UpdateUI then fills GetMoneyPage and adds to HB before
        // the push, with TASK_PAGE set as its quit target.
        GameData.Dynamic.keysTask[idx] = true;
        GameData.Dynamic.SaveKeysTask();

        RefreshTask();
        RefreshRedPoint();

        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).sideBar.RefreshRedPointer();

        UpdateUI("任务");
        GetMoneyPage.typeQuit = UIPanelType.TASK_PAGE;
        GetMoneyPage.keyADRW = "rw_daliy_video";
        UIManager.Instance.PushPanel(UIPanelType.GETMONEY_PAGE, true);

    }

    public void FinishAchievement(int idx)
    {
        VoiceManager.Instance.PlayClick();
        GameData.Dynamic.keysAchievement[idx] = true;
        GameData.Dynamic.SaveKeysAchievement();

        RefreshAchievement();
        RefreshRedPoint();

        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).RefreshUI();
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).sideBar.RefreshRedPointer();

        UpdateUI("成就");
        GetMoneyPage.typeQuit = UIPanelType.TASK_PAGE;
        Debug.Log("4");
        GetMoneyPage.keyADRW = "rw_ach";
        UIManager.Instance.PushPanel(UIPanelType.GETMONEY_PAGE, true);
    }

    public void UpdateUI(string name)
    {
        // Random amount floored at 0.01 with no rounding: 0.004 becomes 0.01 and 1.2345 stays as
        // it is.
        float money = (float)GameData.Dynamic.RandomHB();
        if (money < 0.01)
        {
            money = 0.01f;
        }
        // 显示返回按钮和翻倍按钮 并隐藏下一关和超级奖励按钮  获得的金额   设置标题 红包
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnBack.gameObject.SetActive(true);
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnDouble.gameObject.SetActive(true);
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnSuper.gameObject.SetActive(false);
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnGetCash.gameObject.SetActive(false);
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btn2Play.gameObject.SetActive(false);

        GetMoneyPage.hbNum = money;
        GameData.Dynamic.HB += money;
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().SetText(name + "红包");
        // Records the reward event with LVCar as its value.
        AdControl.Instance.RecordEvent("rw_ach", GameData.Dynamic.LVCar + "");
    }
    #endregion
}
