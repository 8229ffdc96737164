/*
 * Fills the main share-bonus panel. Start binds each text to a GameShareRedInfoSender reactive
 * property, builds the ranked share list from the first child of ListParent as a template, and
 * wires the close and help buttons to ShareBonusSystemPanelMgr. Subscribing pushes the current
 * value at once, so the texts show the loaded data immediately and follow later changes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using UniRx;
using GameModule.ShareBonus;

public class ShareBonusSystem_Main : MonoBehaviour
{
    [Header("关闭按钮")]
    public Button CloseBtn;
    [Header("全网昨日收益")]
    public Text AllYesterdayEarn;
    [Header("全网历史收益")]
    public Text AllHisotryEarn;
    [Header("今日全网收益")]
    public Text TodayAllEarn;
    [Header("今日产出")]
    public Text TodayCreat;
    [Header("全网分红超跑数")]
    public Text AllShareBonues;
    [Header("我拥有的超跑数")]
    public Text PlayerInfo;

    [Header("分红列表父物体")]
    public Transform ListParent;
    [Header("问号按钮")]
    public Button[] WenhaoBtn;
    [Header("滑动列表交替背景色")]
    public Color[] SliderColors;
    [Header("头像池子")]
    public Sprite[] Avatars;

    private void Start()
    {
        CloseBtn.onClick.AddListener(CloseBtnLogic);
        // These subscriptions end with this component.
        GameShareRedInfoSender.YesterdayAllEarn.Subscribe(value=> 
        {
            // Uses default float formatting, so 700.5 shows as "700.5元".
            AllYesterdayEarn.text = string.Format("{0}元",value);
        }).AddTo(this);
        GameShareRedInfoSender.HistoryAllEarn.Subscribe(value =>
        {
            AllHisotryEarn.text = string.Format("{0}元", value);
        }).AddTo(this);
        GameShareRedInfoSender.TodayAllEarn.Subscribe(Value =>
        {
            TodayAllEarn.text = string.Format("{0}元", Value);
        }).AddTo(this);
        GameShareRedInfoSender.TodayCreatParts.Subscribe(value =>
        {
            TodayCreat.text = value.ToString();
        }).AddTo(this);
        GameShareRedInfoSender.AllShareParts.Subscribe(value =>
        {
            AllShareBonues.text = value.ToString();
        }).AddTo(this);

        GameShareRedInfoSender.PlayerShareBonus.Subscribe(value =>
            {
                PlayerInfo.text = value.ToString();
            }).AddTo(this);

        //刷新分红列表
        RefreshPanel();

        //问号Btn
        for (int i = 0; i < WenhaoBtn.Length; i++)
        {
            // Every help button opens the same GameTxt panel.
            WenhaoBtn[i].onClick.AddListener(() =>
            {
                ShareBonusSystemPanelMgr.Instance.ShowPanel(ShareBonusPanelType.GameTxt);
            });
        }

    }

    /// <summary>
    /// Child 0 of ListParent serves as the first row and as the template for clones, so it must
    /// exist even when the list is empty. Each call appends clones without removing earlier ones.
    /// Row children by index: 0 gets the background colour, 1 the avatar, 2 the ID and 3 the bonus.
    /// </summary>
    void RefreshPanel()
    {
        var mlist = GameShareRedInfoSender.Instance.GetShareList();
        Transform mTempObj = ListParent.GetChild(0);
        for (int i = 0; i < mlist.Count; i++)
        {
            Transform hobj = null;
            if (i==0)
            {
                hobj = mTempObj;
            }
            else
            {
                hobj = Instantiate(mTempObj, ListParent);
            }
            hobj.GetChild(2).GetText().text = mlist[i].ID.ToString();
            hobj.GetChild(3).GetText().text = mlist[i].ShareBonus.ToString();
            // Even rows use SliderColors[0] and odd rows SliderColors[1], so the array needs at
            // least two entries.
            hobj.GetChild(0).GetImage().color = SliderColors[i % 2==0 ? 0 : 1];
            // The avatar is drawn at random for each row rather than taken from the entry's Avatar
            // field.
            hobj.GetChild(1).SetTransfromImage(Avatars[UnityEngine.Random.Range(0,Avatars.Length)]);
        }
    }

    #region 按钮回掉
    void CloseBtnLogic()
    {
        ShareBonusSystemPanelMgr.Instance.HideShowingPanel();
    }
    #endregion
}
