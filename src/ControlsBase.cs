/*
 * Generic lazy singleton: Instance builds T through its parameterless constructor on first read,
 * using a double-checked lock. Depose resets the field, so the next read creates a fresh T.
 */
using System;
using UnityEngine;

/// <summary>
/// 控制器的基类，实现了单例模式，防止线程安全，并实现了控制器命名规范与方法的静态实现
/// </summary>
/// <typeparam name="T"></typeparam>

public class ControlsBase<T> where T : new()
{
    protected static T _instance = default(T);

    protected ControlsBase() { }

    public static void Depose()
    {
        _instance = default(T);
    }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_objLock)
                {
                    if (_instance == null)
                        _instance = new T();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Shared lock object for every read of Instance on this closed generic type.
    /// </summary>
    private static UnityEngine.Object _objLock = new UnityEngine.Object();
}
