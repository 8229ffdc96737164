/*
 * Plays a burst of coins that fly from the centre towards random points in a square of side
 * 2*radius, driven by a DOTween tween on progress. PlayCoinAni calls Init first, which kills any
 * running tween without completing it. So a second call mid-play restarts the burst, and the
 * earlier callback never runs. Instance holds whichever copy ran Awake last.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 金币花：获得金币时从中心向四周撒开的一阵金币，播完隐藏并回调
/// </summary>
public class Coins_Flower : MonoBehaviour
{
    public static Coins_Flower Instance;

    /// <summary>
    /// 撒出去的金币
    /// </summary>
    public List<Transform> coins;
    /// <summary>
    /// 撒开的半径
    /// </summary>
    public float radius = 300;
    /// <summary>
    /// 播放时长
    /// </summary>
    public float secPlay = 0.8f;
    /// <summary>
    /// 播放进度 0~1
    /// </summary>
    public float progress;

    private Tweener twPlay;
    private List<Vector3> targets = new List<Vector3>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 回到未播放的状态：金币收回中心并隐藏
    /// </summary>
    public void Init()
    {
        if (twPlay != null)
        {
            twPlay.Kill();
        }
        twPlay = null;
        progress = 0;
        foreach (Transform coin in coins)
        {
            coin.localPosition = Vector3.zero;
            coin.gameObject.SetActive(false);
        }
    }

    public void PlayCoinAni(Action callback = null)
    {
        Init();
        targets.Clear();
        foreach (Transform coin in coins)
        {
            // targets[i] belongs to coins[i]. A coin sits at targets[i] * progress, so a target of
            // (200,-100,0) is at (150,-75,0) when progress is 0.75.
            targets.Add(new Vector3(Random.Range(-radius, radius), Random.Range(-radius, radius), 0));
            coin.gameObject.SetActive(true);
        }
        twPlay = DOTween.To(() => progress, x => progress = x, 1, secPlay).SetEase(Ease.OutQuad).OnUpdate(() =>
        {
            for (int i = 0; i < coins.Count; i++)
            {
                coins[i].localPosition = targets[i] * progress;
            }
        }).OnComplete(() =>
        {
            // twPlay is cleared before Init so that Init does not kill the tween that is
            // completing.
            twPlay = null;
            Init();
            if (callback != null)
            {
                callback();
            }
        });
    }
}
