/*
 * Manages UI panels through a stack. Panel prefab paths are read lazily from the UIPanelType JSON
 * text asset. GetPanel instantiates each panel once under the scene object named "Canvas" and
 * caches it by type. The push and pop methods keep panelStack in step with the BasePanel
 * lifecycle: the covered panel gets OnPause, a removed one OnExit, a newly uncovered one OnResume,
 * and the pushed one OnEnter.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// UI面板管理：从 Resources/UIPanelType 读取面板列表，面板第一次用到时在 Canvas 下实例化一次，
/// 再用面板栈控制面板的进入、暂停、恢复与退出。
/// </summary>
public class UIManager : SingleMonoBehaviour<UIManager>
{
    /// <summary>
    /// 面板列表 json 的外层
    /// </summary>
    [Serializable]
    private class UIPanelTypeJson
    {
        public List<UIPanelInformation> infoList;
    }

    private Transform canvasTransform;
    /// <summary>
    /// 面板类型 -> 预制体路径
    /// </summary>
    private Dictionary<UIPanelType, string> panelPathDict;
    /// <summary>
    /// 已实例化的面板
    /// </summary>
    private Dictionary<UIPanelType, BasePanel> panelDict = new Dictionary<UIPanelType, BasePanel>();
    /// <summary>
    /// 面板栈，最后一个是最上层的面板
    /// </summary>
    private List<BasePanel> panelStack = new List<BasePanel>();

    private Transform CanvasTransform
    {
        get
        {
            if (canvasTransform == null)
            {
                // GameObject.Find only returns active objects, so the Canvas must be active when
                // the first panel is created. The transform is cached after that.
                canvasTransform = GameObject.Find("Canvas").transform;
            }
            return canvasTransform;
        }
    }

    private Dictionary<UIPanelType, string> PanelPathDict
    {
        get
        {
            if (panelPathDict == null)
            {
                panelPathDict = new Dictionary<UIPanelType, string>();
                TextAsset ta = Resources.Load<TextAsset>("UIPanelType");
                UIPanelTypeJson jsonObject = JsonUtility.FromJson<UIPanelTypeJson>(ta.text);
                foreach (UIPanelInformation info in jsonObject.infoList)
                {
                    // If a panel type is listed twice, the last path wins.
                    panelPathDict[info.panelType] = info.path;
                }
            }
            return panelPathDict;
        }
    }

    /// <summary>
    /// 取得面板，第一次取时实例化。新面板是隐藏的，入栈（OnEnter）才显示，所以可以先设置它的字段再入栈。
    /// </summary>
    public BasePanel GetPanel(UIPanelType panelType)
    {
        BasePanel panel;
        // The panel != null check uses Unity's overloaded null, so a cached panel whose object was
        // destroyed is instantiated again.
        if (panelDict.TryGetValue(panelType, out panel) && panel != null)
        {
            return panel;
        }
        string path;
        if (!PanelPathDict.TryGetValue(panelType, out path))
        {
            Debug.LogError("面板列表里没有面板:" + panelType);
            return null;
        }
        GameObject instPanel = Instantiate(Resources.Load<GameObject>(path), CanvasTransform);
        // The instance is deactivated at once, so it stays hidden until OnEnter activates it.
        instPanel.SetActive(false);
        panel = instPanel.GetComponent<BasePanel>();
        panelDict[panelType] = panel;
        return panel;
    }

    public T FindPanle<T>(UIPanelType panelType) where T : Component
    {
        return GetPanel(panelType).GetComponent<T>();
    }

    /// <summary>
    /// 面板入栈并显示，原来的栈顶暂停。
    /// popCurrent 为 true 时先让当前栈顶出栈；面板已在栈中时退回到它（它上面的面板全部退出）并重新进入。
    /// </summary>
    public void PushPanel(UIPanelType panelType, bool popCurrent = false)
    {
        if (popCurrent && panelStack.Count > 0)
        {
            // Example: with stack [A,B], PushPanel(C, true) makes B exit, pauses A and leaves
            // [A,C]. A never gets OnResume in between.
            PopTop();
        }
        BasePanel panel = GetPanel(panelType);
        if (panel == null)
        {
            return;
        }
        int idx = panelStack.IndexOf(panel);
        if (idx >= 0)
        {
            // Example: with stack [A,B,C], PushPanel(A) makes C and then B exit, and A gets
            // OnEnter again instead of OnResume. OnEnter also makes A interactable and the last
            // sibling.
            while (panelStack.Count - 1 > idx)
            {
                PopTop();
            }
        }
        else
        {
            if (panelStack.Count > 0)
            {
                // The covered panel only loses interactivity and stays visible beneath the new
                // one.
                panelStack[panelStack.Count - 1].OnPause();
            }
            panelStack.Add(panel);
        }
        panel.OnEnter();
    }

    /// <summary>
    /// 栈顶面板退出，下面的面板恢复
    /// </summary>
    public void PopCurrentPanel()
    {
        if (panelStack.Count == 0)
        {
            return;
        }
        PopTop();
        if (panelStack.Count > 0)
        {
            // Example: popping [A,B] makes B exit and A resume, leaving [A].
            panelStack[panelStack.Count - 1].OnResume();
        }
    }

    /// <summary>
    /// 返回上一个面板
    /// </summary>
    public void BackToLastPanel()
    {
        PopCurrentPanel();
    }

    private void PopTop()
    {
        BasePanel top = panelStack[panelStack.Count - 1];
        panelStack.RemoveAt(panelStack.Count - 1);
        top.OnExit();
    }

    /// <summary>
    /// 按钮按下的缩小回弹动画
    /// </summary>
    public void TFNarrow(Transform tf, float scale = 0.9f, float sec = 0.05f)
    {
        // SetUpdate(true) runs both tweens on unscaled time, so the press animation still plays
        // while timeScale is 0. With the defaults the object scales to 0.9 in 0.05 s, then back to
        // 1 in another 0.05 s.
        tf.DOScale(scale, sec).SetUpdate(true).OnComplete(() => tf.DOScale(1, sec).SetUpdate(true));
    }
}
