/*
 * Share-bonus panel content. Its text follows GameShareRedInfoSender.PlayerShareBonus, one button
 * switches to the Main panel, and the other closes all share-bonus panels.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;

public class ShareBonusSystem_Car : MonoBehaviour
{
    [Header("信息显示")]
    public UnityEngine.UI.Text Info;

    [Header("去看分红收益")]
    public Button Skip_Fenhong;
    [Header("继续合成")]
    public Button ContinueBtn;
    // Start is called before the first frame update
    void Start()
    {
        Skip_Fenhong.onClick.AddListener(SkipFenhongPanel);
        ContinueBtn.onClick.AddListener(ContinueBtnLogic);
        UpdateInfo();
    }

    void UpdateInfo()
    {
        // The subscription is disposed with this component.
        GameShareRedInfoSender.PlayerShareBonus.Subscribe(value =>
        {
            Info.text = string.Format("当前已经拥有分红超跑 x{0} 辆",value);
        }).AddTo(this);
    }

    private void SkipFenhongPanel()
    {
        ShareBonusSystemPanelMgr.Instance.ShowPanel(ShareBonusPanelType.Main);
    }

    private void ContinueBtnLogic()
    {
        ShareBonusSystemPanelMgr.Instance.HideShowingPanel();
    }

}
