/*
 * Drives the lottery panel. GameShare_Data picks the reward type before any animation starts, then
 * LotteryExtension.LotteryAni spins a highlight over the icons under RewardList until it stops on
 * that type's icon. The highlight follows the mLunboingTrans stream: the current icon is masked
 * and the rest are unmasked. When the spin ends, the type is counted, published through
 * ShareBonusSystem_Reward.LotterRewardType and the reward panel is shown. SetRewardState,
 * CloseLotteryPanel and OpenRewardPanel are virtual hooks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

public class ShareBonusSystem_Lottery : MonoBehaviour
{
    [Header("展示列表")]
    public Transform RewardList;
    [Header("抽奖按钮")]
    public Button ClickBtn;

    static ReactiveProperty<Transform> mChaingTrans = new ReactiveProperty<Transform>(); 

    //列表缓存
    List<Transform> mList_Icons;
    //类型缓存
    Dictionary<Share_MergeType, Transform> mDic_type_Trans;

    private void Start()
    {
        ChangintState();
        Init();
    }

    //恢复遮罩
    void OnEnable()
    {
        // Clears any highlight left from an earlier spin; each child is expected to carry a
        // GameShare_Part.
        for (int i = 0; i < RewardList.childCount; i++)
        {
            RewardList.GetChild(i).GetComponent<GameShare_Part>().IsShowMaskFrame(false);
        }
    }

    void Init()
    {
        mList_Icons = new List<Transform>(RewardList.childCount);
        mDic_type_Trans = new Dictionary<Share_MergeType, Transform>(RewardList.childCount);

        for (int i = 0; i < RewardList.childCount; i++)
        {
            var trans = RewardList.GetChild(i);
            mList_Icons.Add(trans);
            // Each child needs a distinct GameShare_Part.Type, since Dictionary.Add throws on a
            // duplicate key.
            mDic_type_Trans.Add(trans.GetComponent<GameShare_Part>().Type, trans);
        }


        ClickBtn.onClick.AddListener(ClickLottery);
    }
    void ClickLottery()
    {
        Debug.Log("点击抽奖");

        // The outcome is fixed here, before the animation, which only shows it.
        Share_MergeType mtype = GameShare_Data.Instance.GetRewardType();
        Transform changingTrasn =  mDic_type_Trans.TryGet(mtype);

        mChaingTrans = LotteryExtension.LotteryAni.PlayLunboAni(mList_Icons, changingTrasn,20,2, () =>
        {
            //转动完成
            GameShare_Data.Instance.AddTypeNumber(mtype, 1);

            // Setting this static property makes ShareBonusSystem_Reward redraw its display frame.
            ShareBonusSystem_Reward.LotterRewardType.Value = mtype;

            SetRewardState(changingTrasn);

            //滚动完成后 关闭界面  显示奖励界面
            CloseLotteryPanel();
            OpenRewardPanel();
        });
        
        
    }

    void ChangintState()
    {
        LotteryExtension.LotteryAni.mLunboingTrans.Subscribe((value) =>
        {
            SetChangingState(value);
        }).AddTo(this);
    }

    public virtual void SetChangingState(Transform mtrans)
    {
        // Only the child equal to mtrans gets the mask frame; a transform outside RewardList
        // clears them all.
        for (int i = 0; i < RewardList.childCount; i++)
        {
            if (RewardList.GetChild(i) == mtrans)
            {
                RewardList.GetChild(i).GetComponent<GameShare_Part>().IsShowMaskFrame(true);
            }
            else
            {
                RewardList.GetChild(i).GetComponent<GameShare_Part>().IsShowMaskFrame(false);
            }
        }
    }

    public virtual void SetRewardState(Transform transform)
    {
       
    }

    public virtual void CloseLotteryPanel()
    {
       
    }

    public virtual void OpenRewardPanel()
    {
        ShareBonusSystemPanelMgr.Instance.ShowPanel(ShareBonusPanelType.Reward);
    }
}
