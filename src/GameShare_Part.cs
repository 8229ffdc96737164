/*
 * Card for one part type. RefreshUI picks the label and icon for Type and subscribes to that
 * type's count in GameShare_Data, so the owned-count text and grey mask follow every change. Start
 * hides the reward text and runs RefreshUI once; the public toggles show the reward text and light
 * frame on demand.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class GameShare_Part : MonoBehaviour
{
    public Share_MergeType Type;
    [Header("开启没有该零件自动置灰")]
    public bool IsAutoShowMaskFrame;

    public Text Name;
    public Text Info;
    /// <summary>
    /// Indexed by type: Danqi 0, Ranliao 1, Chuandong 2, Wolun 3, Yinqin 4, so at least five
    /// sprites are needed.
    /// </summary>
    public Sprite[] Icons;
    public Image MImage;
    public Text RewardText;
    public GameObject DefaultFrame, LightFrame,MaskFrame;


    // Use this for initialization
    void Start()
    {
        IsShowRewardText(false);
        RefreshUI();
    }

    /// <summary>
    /// Each call adds another subscription, disposed when this card is destroyed.
    /// </summary>
    public void RefreshUI()
    {
        int iconIndex = 0;
        switch (Type)
        {
            case Share_MergeType.Chuandong:
                // Assigning the inherited name renames the GameObject, and that name is then
                // reused for both labels. A Type outside the five cases keeps the object's own
                // name and uses icon 0.
                name = "传动";
                iconIndex = 2;
                GameShare_Data.Instance.ChuandongNumber.Subscribe((value) =>
                {
                    SetInfoText(value);
                }).AddTo(this);
                break;
            case Share_MergeType.Ranliao:
                name = "燃料";
                iconIndex = 1;
                GameShare_Data.Instance.RanliaoNumber.Subscribe((value) =>
                {
                    SetInfoText(value);
                }).AddTo(this);
                break;
            case Share_MergeType.Wolun:
                name = "涡轮";
                iconIndex = 3;
                GameShare_Data.Instance.WolunNumber.Subscribe((value) =>
                {
                    SetInfoText(value);
                }).AddTo(this);
                break;
            case Share_MergeType.Danqi:
                name = "氮气";
                iconIndex = 0;
                GameShare_Data.Instance.DanqiNumber.Subscribe((value) =>
                {
                    SetInfoText(value);
                }).AddTo(this);
                break;
            case Share_MergeType.Yinqin:
                name = "引擎";
                iconIndex = 4;
                GameShare_Data.Instance.YinqinNumben.Subscribe((Value) =>
                {
                    SetInfoText(Value);
                }).AddTo(this);
                break;
        }
        Name.text = name;
        MImage.SetImage(Icons[iconIndex]);
        RewardText.text = name + "x1";
    }

    public void IsShowRewardText(bool isShow)
    {
        if (isShow)
        {
            RewardText.transform.ShowCanvasGroup();
        }
        else
        {
            RewardText.transform.HideCanvasGroup();
        }
    }

    void SetInfoText(int n)
    {
        Info.text = string.Format("已拥有: {0}", n);
        // With auto masking off, the mask stays hidden even when the count is 0.
        if (IsAutoShowMaskFrame)
        {
            IsShowMaskFrame(n==0);
        }
        else
        {
            IsShowMaskFrame(false);
        }
    }

    public void IsShowLightFrame(bool isShow)
    {
        // The default and light frames are always in opposite states.
        DefaultFrame.SetActive(!isShow);
        LightFrame.SetActive(isShow);
    }

    public void IsShowMaskFrame(bool isShow)
    {
        MaskFrame.SetActive(isShow);
    }

}
