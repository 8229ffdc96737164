/*
 * Runs one carousel highlight over a list of icons, stepping once per frame through UniRx
 * EveryUpdate. The lit icon is published through mLunboingTrans, so views can subscribe to it.
 * mLunbo is static, so only one carousel runs at a time across all callers. Unscaled time is used,
 * so the carousel keeps moving while Time.timeScale is 0.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace LotteryExtension
{
    /// <summary>
    /// 轮播抽奖动画: 依次点亮每个图标, 转turns圈后停在目标上, 先快后慢, 约sec秒
    /// </summary>
    public static class LotteryAni
    {
        /// <summary>
        /// 当前点亮的图标
        /// </summary>
        public static ReactiveProperty<Transform> mLunboingTrans = new ReactiveProperty<Transform>();

        static IDisposable mLunbo;

        /// <summary>
        /// 正在轮播时再次调用不会重新开始, 也不会调用onDone
        /// </summary>
        public static ReactiveProperty<Transform> PlayLunboAni(List<Transform> icons, Transform target, int turns, int sec, Action onDone)
        {
            if (mLunbo != null)
            {
                return mLunboingTrans;
            }
            if (icons == null || icons.Count == 0)
            {
                onDone?.Invoke();
                return mLunboingTrans;
            }

            int count = icons.Count;
            // A target that is not in the list makes the last icon the stopping point.
            int targetIndex = icons.IndexOf(target);
            if (targetIndex < 0)
            {
                targetIndex = count - 1;
            }
            //总共点亮的次数 最后一次落在目标上
            int steps = Mathf.Max(0, turns) * count + targetIndex + 1;
            float duration = Mathf.Max(0.01f, sec);
            float time = 0f;

            mLunboingTrans.Value = icons[0];
            mLunbo = Observable.EveryUpdate().Subscribe(_ =>
            {
                time += Time.unscaledDeltaTime;
                float t = Mathf.Clamp01(time / duration);
                //减速: 1-(1-t)^2
                int step = Mathf.Clamp(Mathf.CeilToInt(steps * (1f - (1f - t) * (1f - t))), 1, steps);
                mLunboingTrans.Value = icons[(step - 1) % count];
                if (t >= 1f)
                {
                    // The subscription is disposed inside its own callback, and mLunbo is cleared
                    // before onDone runs, so onDone can start a new carousel.
                    mLunbo.Dispose();
                    mLunbo = null;
                    onDone?.Invoke();
                }
            });
            return mLunboingTrans;
        }
    }
}
