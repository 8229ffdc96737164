/*
 * Places a pooled tip text under a parent at a local position, draws it above its siblings, and
 * asks SpawnPoolManager to take it back after secShow seconds.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// 提示文字（特效池管理）：显示一会儿后回到特效池
/// </summary>
public class EffTip : MonoBehaviour
{
    public static string STR_FULL = "车位已满";
    public static string STR_FAIL = "金币不足，购买失败";
    public static string STR_SCU = "购买成功";
    public static string STR_DELETE = "最高等级的车辆不能出售";

    /// <summary>
    /// 显示时长
    /// </summary>
    public float secShow = 1.5f;
    public TextMeshProUGUI txtTip;

    public void Show(string text, Vector3 pos, Transform parent)
    {
        // SetParent keeps the world transform, which can change localScale, so position and scale
        // are set again after reparenting.
        transform.SetParent(parent);
        transform.localPosition = pos;
        transform.localScale = Vector3.one;
        transform.SetAsLastSibling();
        txtTip.text = text;
        SpawnPoolManager.Instance.DelayRetrieve(gameObject, secShow);
    }
}
