/*
 * Awake raises the static isBanPlay flag and notes the entry game time; a UniRx timer disposed
 * with this object clears the flag five seconds later.
 */
using System;
using Dordetro_Sketch.ADFunction.Scripts;
using UnityEngine;
using UniRx;

public class CheckRun : MonoBehaviour
{
    DateTime EnterGame;

    private void Awake()
    {
        EnterGame = GameClock.GetGameTime;
        isBanPlay = true;
        Observable.Timer(TimeSpan.FromSeconds(5)).Subscribe(_ =>
        {
            if (isBanPlay)
            {
                isBanPlay = false;
            }
        }).AddTo(this);
    }

    private void OnApplicationPause(bool focus)
    {
    }

    public static bool isBanPlay { get; set; }
}
