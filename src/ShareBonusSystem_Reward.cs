/*
 * Shows the lottery result. ShareBonusSystem_Lottery sets the static LotterRewardType, and Start
 * subscribes the display frame to it, so the frame redraws for each new type. The get button hides
 * the panel and the skip button opens the merge panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UniRx;

public class ShareBonusSystem_Reward : MonoBehaviour
{
    public static ReactiveProperty<Share_MergeType> LotterRewardType = new ReactiveProperty<Share_MergeType>(Share_MergeType.None);

    [Header("领取按钮")]
    public Button GetBtn;
    [Header("跳转合成分红界面")]
    public Button SkipBtn;

    [Header("物品展示框")]
    public GameShare_Part MShowFrame;
    
    
    private void Start()
    {
        GetBtn.onClick.AddListener(GetBtnLogic);
        SkipBtn.onClick.AddListener(SkipBtnLogic);

        AutoUpdateTypeUI();
    }
    void GetBtnLogic()
    {
        ShareBonusSystemPanelMgr.Instance.HideShowingPanel();
    }
    void SkipBtnLogic()
    {
        ShareBonusSystemPanelMgr.Instance.ShowPanel(ShareBonusPanelType.Merge);
    }

    void AutoUpdateTypeUI()
    {
        LotterRewardType.Subscribe((value) => 
        {
            MShowFrame.Type = value;
            MShowFrame.RefreshUI();
            MShowFrame.IsShowRewardText(true);
        }).AddTo(this);
    }
}
