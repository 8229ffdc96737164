/*
 * Extension helpers that show or hide a transform through its CanvasGroup, plus shorthands for
 * getting Text and Image components and setting sprites. Hiding leaves the GameObject active, so
 * its scripts keep running while it is invisible and ignores clicks.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI扩展
/// </summary>
public static class UIExtension
{
    /// <summary>
    /// 用 CanvasGroup 显示：不透明、可交互、接收点击
    /// </summary>
    public static void ShowCanvasGroup(this Transform tf)
    {
        CanvasGroup cg = GetCanvasGroup(tf);
        cg.alpha = 1;
        cg.interactable = true;
        cg.blocksRaycasts = true;
    }

    /// <summary>
    /// 用 CanvasGroup 隐藏：透明、不可交互、不接收点击
    /// </summary>
    public static void HideCanvasGroup(this Transform tf)
    {
        CanvasGroup cg = GetCanvasGroup(tf);
        cg.alpha = 0;
        cg.interactable = false;
        cg.blocksRaycasts = false;
    }

    private static CanvasGroup GetCanvasGroup(Transform tf)
    {
        // Because a missing group is added, the first Show or Hide on an object leaves it with a
        // CanvasGroup from then on.
        CanvasGroup cg = tf.GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = tf.gameObject.AddComponent<CanvasGroup>();
        }
        return cg;
    }

    public static void SetImage(this Image img, Sprite sprite)
    {
        img.sprite = sprite;
    }

    public static Text GetText(this Transform tf)
    {
        return tf.GetComponent<Text>();
    }

    public static Image GetImage(this Transform tf)
    {
        return tf.GetComponent<Image>();
    }

    /// <summary>
    /// The transform needs an Image component, since GetImage returns null when there is none.
    /// </summary>
    public static void SetTransfromImage(this Transform tf, Sprite sprite)
    {
        tf.GetImage().sprite = sprite;
    }
}
