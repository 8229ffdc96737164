/*
 * Extension helpers for UI and dictionaries. StartTurn lays out a six-slot wheel and spins it to a
 * slot. TryGet and AddData wrap lookup and overwrite on a Dictionary. GetFloat rounds a float to a
 * number of decimal places.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 扩展
/// </summary>
public static class Extensions
{
    /// <summary>
    /// 正六边形。 客户端刚显示出来的时候也需要设置
    /// </summary>
    /// <param name="distance">6个点离圆心几倍长度</param>
    /// <param name="time">转动1圈的时间</param>
    /// <param name="isRange">是否从指定区域选择奖励</param>
    /// <param name="rangeNum">指定区域的index</param>
    /// <param name="callback">结束回调</param>
    /// <returns>.最后停在的index</returns>
    public static int StartTurn(this RectTransform transTurntableTrans, float distance, float time, bool isRange, int rangeNum, TweenCallback callback = null, params Sprite[] sprites) {
        // The wheel needs at least six children, and a non-empty sprites array needs at least six
        // entries.
        float rectWidth = transTurntableTrans.sizeDelta.x;

        for (int i = 0; i < 6 ; i++) {
            Image i1 = transTurntableTrans.GetChild(i).GetComponent<Image>();
            if (sprites.Length>0) {
                i1.overrideSprite = sprites[i];
            }
            else {
                i1.overrideSprite = null;
            }

            // A distance of 0 keeps the children where they are and only swaps their sprites.
            if (distance != 0) {
                ///设置六个点的坐标
                float pos = distance * rectWidth;
                // Slots go clockwise from the top at 60-degree steps on a circle of radius pos: 0
                // top, 1 upper right, 2 lower right, 3 bottom, 4 lower left, 5 upper left.
                switch (i) {
                    case 0:
                        i1.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, pos, 0);
                        break;
                    case 1:
                        i1.GetComponent<RectTransform>().anchoredPosition = new Vector3(pos * Mathf.Sqrt(3) / 2, pos / 2, 0);
                        break;
                    case 2:
                        i1.GetComponent<RectTransform>().anchoredPosition = new Vector3(pos * Mathf.Sqrt(3) / 2, -pos / 2, 0);
                        break;
                    case 3:
                        i1.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -pos, 0);
                        break;
                    case 4:
                        i1.GetComponent<RectTransform>().anchoredPosition = new Vector3(-pos / 2 * Mathf.Sqrt(3), -pos / 2, 0);
                        break;
                    case 5:
                        i1.GetComponent<RectTransform>().anchoredPosition = new Vector3(-pos / 2 * Mathf.Sqrt(3), pos / 2, 0);
                        break;
                }
                Debug.Log(i1.GetComponent<RectTransform>().anchoredPosition.magnitude);
            }
        }
        //转到指定位置需要转动的角度
        float randomEndValue = 0;
        int randomNum=0;
        ///野生区域
        if (isRange) {
            // 30 * 60 is 1800 degrees, five full turns, before the slot offset, e.g. rangeNum 2
            // ends at 1920. The duration is time for the whole spin.
            randomEndValue = 30 * 60 + rangeNum * 60;
        }
        else {
            randomNum = UnityEngine.Random.Range(0, 360);
            randomEndValue = 30 * 60 + randomNum;
        }
            
        ///角度
        transTurntableTrans.DOLocalRotate(new Vector3(0, 0, randomEndValue),time, RotateMode.FastBeyond360)
            .OnComplete(callback);

        if (isRange) {
            return rangeNum;
        }
        else {
            // Rounds the 0–359 random angle to the nearest 60-degree slot, e.g. 130 gives slot 2
            // and 330 gives slot 0.
            return (randomNum + 30) / 60 % 6;
        }
    }

    /// <summary>
    /// 取值，没有这个键时返回默认值
    /// </summary>
    public static TValue TryGet<TKey, TValue>(this Dictionary<TKey, TValue> dic, TKey key) {
        TValue value;
        // The bool result is ignored, so a stored default value and a missing key look the same to
        // the caller.
        dic.TryGetValue(key, out value);
        return value;
    }

    /// <summary>
    /// 添加，已有这个键时替换
    /// </summary>
    public static void AddData<TKey, TValue>(this Dictionary<TKey, TValue> dic, TKey key, TValue value) {
        dic[key] = value;
    }

    /// <summary>
    /// 保留 digits 位小数，例如 1.236f.GetFloat(2) 得 1.24
    /// </summary>
    public static float GetFloat(this float value, int digits) {
        // Math.Round rounds midpoints to even, and the float is widened to double first, e.g.
        // 2.5f.GetFloat(0) gives 2.
        return (float)Math.Round(value, digits);
    }

}
