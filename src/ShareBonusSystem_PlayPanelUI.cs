/*
 * Shows two progress sliders on the play panel, fed by GameShare_Data's PlayingLevel and
 * NextGetShareBonusDisLevel2. The first counts toward level 11 and hides once that level is
 * passed. Only then does the second appear, counting the levels since the last share bonus toward
 * ShareBonusTarget. OnEnable reapplies both from the current values.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class ShareBonusSystem_PlayPanelUI : MonoBehaviour
{
    public Game_SliderContral[] MGameSliderContrals;

    List<Vector3> mList_SliderContral_Pos;

    private void Awake()
    {
        mList_SliderContral_Pos = new List<Vector3>(MGameSliderContrals.Length);
        for (int i = 0; i < MGameSliderContrals.Length; i++)
        {
            mList_SliderContral_Pos.Add(MGameSliderContrals[i].transform.position);
        }
        // The second slider takes the first one's place, since it only shows once the first is
        // hidden.
        MGameSliderContrals[1].transform.position = MGameSliderContrals[0].transform.position;

        GameShare_Data.Instance.PlayingLevel.Subscribe(valule => 
        {
            One(valule);
        }).AddTo(this);
        GameShare_Data.Instance.NextGetShareBonusDisLevel2.Subscribe(value =>
        {
            Two(value);
        }).AddTo(this);
    }

    private void OnEnable()
    {
        One(GameShare_Data.Instance.PlayingLevel.Value);
        Two(GameShare_Data.Instance.NextGetShareBonusDisLevel2.Value);
    }

    void One(int valule)
    {
        // Example: at level 4 the label says 7 levels remain and the slider gets 3 out of 10. From
        // level 11 on, mv reaches 10, the label is cleared and the slider is hidden.
        string mtxt = string.Format("还差{0}关", 11 - valule);
        string mtxt2 = string.Format("可提现【{0}】元!", 0.3f);
        var mv = valule - 1;
        var mv2 = 10;
        if (mv >= mv2)
        {
            mtxt = null;
        }

        if (mv >= mv2)
        {
            MGameSliderContrals[0].HidePanel();
        }
        else
        {
            MGameSliderContrals[0].ShowPnael();
        }

        MGameSliderContrals[0].SetInfo(mtxt, mtxt2, mv2, mv);
    }
    void Two(int value)
    {
        // Reads the IsHide flag that One sets. PlayingLevel is subscribed first in Awake, so One
        // runs before Two on the initial pushes.
        if (MGameSliderContrals[0].IsHide)
        {
            string mTxt = string.Format("可获得分红跑车");
            int currentLevel = GameShare_Data.Instance.PlayingLevel.Value;
            int nextLevel = GameShare_Data.Instance.ShareBonusTarget;
            string surplus = string.Format("还差{0}关", value);
            // The span is target minus last bonus level plus 1, and the progress is current level
            // minus last bonus level. For example, last 10, target 15 and level 12 give 6 and 2.
            // Equal values show as 0.
            int fuckV = nextLevel - GameShare_Data.Instance.LastGetShareBonusLv+1;
            int fuckV2 = currentLevel - GameShare_Data.Instance.LastGetShareBonusLv;
            if (fuckV== fuckV2)
            {
                fuckV2 = 0;
            }
            MGameSliderContrals[1].SetInfo(surplus,mTxt, fuckV,fuckV2);
            MGameSliderContrals[1].ShowPnael();
        }
        else
        {
            MGameSliderContrals[1].HidePanel();
        }
    }
    void RefreshUIPos()
    {
        int mHideCount = 0;
        for (int i = 0; i < MGameSliderContrals.Length; i++)
        {
            if (MGameSliderContrals[i].IsHide)
            {
                mHideCount++;
            }
        }
        for (int i = 0; i < MGameSliderContrals.Length; i++)
        {
            if (!MGameSliderContrals[i].IsHide)
            {
                // Visible sliders move into the recorded positions ahead of hidden ones; with
                // slider 0 hidden, slider 1 takes slot 0.
                MGameSliderContrals[i].transform.position = mList_SliderContral_Pos[i - mHideCount];
                if (mHideCount > 0)
                {
                    mHideCount--;
                }
            }
        }
    }
}
