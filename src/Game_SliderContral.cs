/*
 * Drives one progress row. SetInfo fills the condition and reward texts and the bar's fill amount,
 * while ShowPnael and HidePanel toggle its canvas group and IsHide records which was called last.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Game_SliderContral : MonoBehaviour
{
    [Header("排序号")]
    public int Index;

    public SliderInfo MSliderInfos;

    public bool IsHide { get; private set; }

    public void SetInfo(string conditionText,
        string rewardText,
        int sliderTarget,
        int sliderValue)
    {
        Debug.Log(conditionText+":"+rewardText+":"+sliderTarget+":"+sliderValue);
        MSliderInfos.CondtionText.text = conditionText;
        MSliderInfos.RewardText.text = rewardText;
        // The target is converted to float first, so 3 of 12 gives 0.25 rather than integer 0. A
        // target of 0 divides by zero as a float, without throwing.
        float percent = sliderValue/(sliderTarget*1f);
        MSliderInfos.MSliderIcon.fillAmount = percent;
        // A null condition is still assigned first; then the text object is hidden.
        if (conditionText == null)
        {
            MSliderInfos.CondtionText.gameObject.SetActive(false);
        }
        else
        {
            MSliderInfos.CondtionText.gameObject.SetActive(true);
        }
    }

    public void ShowPnael()
    {
        transform.ShowCanvasGroup();
        IsHide = false;
    }

    public void HidePanel()
    {
        transform.HideCanvasGroup();
        IsHide = true;
    }
}

[Serializable]
public class SliderInfo
{
    public Text CondtionText,RewardText;

    public Image MSliderIcon;
}
