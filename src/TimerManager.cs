/*
 * Runs named countdown timers every frame. Each timer sits in a list, which sets update order, and
 * in a dictionary by key. Update ticks every timer with scaled Time.deltaTime. Adding an existing
 * key extends or restarts that timer instead of adding another one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 计时器管理
/// </summary>
public class TimerManager : SingleMonoBehaviour<TimerManager>
{
    private List<Timer> _timers;
    private Dictionary<string, Timer> _timerDict;

    private void Awake()
    {
        _timers = new List<Timer>();
        _timerDict = new Dictionary<string, Timer>();
    }

    private void Update()
    {
        for (int i = 0; i < _timers.Count; i++)
        {
            ///对于每个计时器 更新
            _timers[i].OnUpdate(Time.deltaTime);
        }
    }

    /// <summary>
    /// 添加计时器 如果已经存在 则叠加时间
    /// </summary>
    /// <param name="str"></param>
    /// <param name="timer"></param>
    /// <param name="isReturn">是否返回原始时间</param>
    public void AddTimer(string str, Timer timer, bool isReturn = false)
    {
        // For a key already present the passed timer is ignored and only the stored one changes.
        if (_timerDict.ContainsKey(str))
        {
            if (isReturn)
            {
                // Restarts the countdown, e.g. LeftTime 2 with Duration 5 becomes 5.
                _timerDict[str].LeftTime = _timerDict[str].Duration;
            }
            else
            {
                // Adds one more duration, e.g. LeftTime 2 with Duration 5 becomes 7.
                _timerDict[str].LeftTime += _timerDict[str].Duration;
            }
        }
        else
        {
            // Both collections must hold the same object so RemoveTimer can find it in the list by
            // reference.
            _timerDict.Add(str, timer);
            _timers.Add(timer);
        }
    }

    /// <summary>
    /// 移除计时器
    /// </summary>
    /// <param name="str"></param>
    public void RemoveTimer(string str)
    {
        if (!_timerDict.ContainsKey(str))
        {
            return;
        }
        Timer timer = _timerDict[str];
        if (timer != null)
        {
            if (_timers.Contains(timer))
            {
                _timers.Remove(timer);
            }
            if (_timerDict.ContainsKey(str))
            {
                _timerDict.Remove(str);
            }
        }
    }

    /// <summary>
    /// 判断是否已经添加
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool ContainsTimer(string key) {
        return _timerDict.ContainsKey(key);
    }

    public void ReMoveAllTimer() {
        // New collections replace the old ones, so existing references to the old collections no
        // longer reach the manager.
        _timers = new List<Timer>();
        _timerDict = new Dictionary<string, Timer>();
    }
}
