/*
 * Polls four times a second and shows this object's canvas group only when GameData.Dynamic.Level
 * is above 10 and GameWithdrawHistory has no entry for 0.3f; otherwise it hides it. The polling
 * subscription ends when the component is destroyed.
 */
using UnityEngine;
using UniRx;
using System;

public class CheckIsCanWithdraw : MonoBehaviour
{
    void Start()
    {
        Observable.Interval(TimeSpan.FromSeconds(0.25))
            .Subscribe(_ =>
            {
                if (GameData.Dynamic.Level > 10)
                {
                    if (GameWithdrawHistory.Instance.IsContainsHistory(0.3f))
                    {
                        UIExtension.HideCanvasGroup(transform);
                    }
                    else
                    {
                        UIExtension.ShowCanvasGroup(transform);
                    }
                }
                else
                {
                    UIExtension.HideCanvasGroup(transform);
                }
            })
            .AddTo(this);
    }
}
