/*
 * Runs the merge panel: the merge button asks GameShare_Data to merge and opens the car panel only
 * when that returns true, and the skip button hides the current panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ShareBonusSystem_Merge : MonoBehaviour
{
    [Header("合成超跑分红")]
    public Button MergeBtn;
    [Header("去合成或闯关收集")]
    public Button SkipBtn;

    private void Start()
    {
        MergeBtn.onClick.AddListener(MergeLogic);
        SkipBtn.onClick.AddListener(SkipBtnLogic);

        UISetting();
    }

    void UISetting()
    {
        GameShare_Data.Instance.IsCounldMerge();
    }

    #region 按钮回掉
    void MergeLogic()
    {
        if (GameShare_Data.Instance.Merge())
        {
            ShareBonusSystemPanelMgr.Instance.ShowPanel(ShareBonusPanelType.Car);
        }
    }

    void SkipBtnLogic()
    {
        ShareBonusSystemPanelMgr.Instance.HideShowingPanel();
    }
    #endregion
}
