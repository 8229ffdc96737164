/*
 * A countdown driven from outside through OnUpdate(dt). It calls onTick on each update that leaves
 * time above zero. It calls onEnd once, on the update that reaches zero, then ignores updates
 * until LeftTime is set positive again.
 */
using System;

/// <summary>
/// 计时器 由TimerManager每帧更新
/// 剩余时间内每帧执行onTick 时间到时执行一次onEnd
/// </summary>
public class Timer
{
    public string Name { get; private set; }
    /// <summary>
    /// 总时长
    /// </summary>
    public float Duration { get; private set; }
    /// <summary>
    /// 是否已结束
    /// </summary>
    public bool IsDone { get; private set; }

    private float _leftTime;
    private Action _onTick;
    private Action _onEnd;

    public Timer(float sec, Action onTick, Action onEnd) : this(null, sec, onTick, onEnd)
    {
    }

    public Timer(string name, float sec, Action onTick, Action onEnd)
    {
        Name = name;
        Duration = sec;
        _leftTime = sec;
        _onTick = onTick;
        _onEnd = onEnd;
    }

    /// <summary>
    /// 剩余时间 重新设为正数时计时器再次运行
    /// </summary>
    public float LeftTime
    {
        get { return _leftTime; }
        set
        {
            _leftTime = value;
            // Setting zero or less does not mark the timer done. The timer then ends on its next
            // OnUpdate, which calls onEnd.
            if (_leftTime > 0f)
            {
                IsDone = false;
            }
        }
    }

    public void OnUpdate(float dt)
    {
        if (IsDone)
        {
            return;
        }
        _leftTime -= dt;
        // Example: a 1 s timer updated with dt 0.4 ticks at 0.6 and at 0.2. The third update
        // reaches -0.2, is clamped to 0 and calls onEnd, without a tick on that frame.
        if (_leftTime > 0f)
        {
            _onTick?.Invoke();
        }
        else
        {
            _leftTime = 0f;
            IsDone = true;
            _onEnd?.Invoke();
        }
    }
}
