/*
 * Creates one GameObject carrying this component that survives scene loads; AutoInit returns early
 * while the static instance still refers to a live object.
 */
using UnityEngine;

/// <summary>
/// 安卓消息的接收对象（名字固定为 WeChat_AndroidHelps），游戏启动时创建，切换场景不销毁
/// </summary>
public class WeChat_AndroidHelps : MonoBehaviour
{
    private static WeChat_AndroidHelps instance;

    /// <summary>
    /// 只创建一次
    /// </summary>
    public static void AutoInit()
    {
        if (instance != null)
        {
            return;
        }
        GameObject go = new GameObject("WeChat_AndroidHelps");
        instance = go.AddComponent<WeChat_AndroidHelps>();
        DontDestroyOnLoad(go);
    }
}
