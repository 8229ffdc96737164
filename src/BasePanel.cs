using UnityEngine;

/// <summary>
/// 面板基类。UIManager 的面板栈通过 OnEnter / OnPause / OnResume / OnExit 控制面板的显示与交互。
/// </summary>
public class BasePanel : MonoBehaviour
{
    private CanvasGroup canvasGroup;

    /// <summary>
    /// 面板自己的 CanvasGroup，没有就加一个（面板在 Awake 之前也可能被调用）
    /// </summary>
    private CanvasGroup Group
    {
        get
        {
            if (canvasGroup == null)
            {
                canvasGroup = GetComponent<CanvasGroup>();
                if (canvasGroup == null)
                {
                    canvasGroup = gameObject.AddComponent<CanvasGroup>();
                }
            }
            return canvasGroup;
        }
    }

    protected virtual void Awake()
    {
        canvasGroup = Group;
    }

    /// <summary>
    /// 进入：显示、可交互，并放到最上层
    /// </summary>
    public virtual void OnEnter()
    {
        gameObject.SetActive(true);
        Group.interactable = true;
        Group.blocksRaycasts = true;
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// 暂停：被新面板盖住，仍然显示但不可交互
    /// </summary>
    public virtual void OnPause()
    {
        Group.interactable = false;
    }

    /// <summary>
    /// 恢复：上面的面板退出后重新可交互
    /// </summary>
    public virtual void OnResume()
    {
        Group.interactable = true;
    }

    /// <summary>
    /// 退出：隐藏
    /// </summary>
    public virtual void OnExit()
    {
        gameObject.SetActive(false);
    }
}
