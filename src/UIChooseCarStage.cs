/*
 * A swipe carousel of cars. OnEnable starts index at the car in use, and a swipe moves it by one.
 * RefreshUI clamps index to the car table, shows only the matching child of content, and tells the
 * parent UIChooseCar to refresh. OnEnable sets index without refreshing, so the display changes
 * only when RefreshUI runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 选车界面的展台: 左右滑动切换车辆, content下每个子物体对应一辆车 只显示当前index那辆
/// </summary>
public class UIChooseCarStage : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// 当前展示的车辆索引 (等级 - 1)
    /// </summary>
    public int index;
    public Transform content;

    private Vector2 posBeginDrag;
    private UIChooseCar chooseCar;

    private void OnEnable()
    {
        // 每次打开从当前使用的车开始
        index = GameData.Dynamic.IndexCar;
    }

    public void RefreshUI()
    {
        // The clamp also stops swipes past either end. Example: at index 0 a right swipe gives -1,
        // which is clamped back to 0.
        index = Mathf.Clamp(index, 0, GameData.Static.tabSynthetize.data.Count - 1);
        if (content != null)
        {
            for (int i = 0; i < content.childCount; i++)
            {
                content.GetChild(i).gameObject.SetActive(i == index);
            }
        }
        if (chooseCar == null)
        {
            // The parent UIChooseCar is found once and cached. If none is found, the lookup is
            // tried again on the next refresh.
            chooseCar = GetComponentInParent<UIChooseCar>();
        }
        if (chooseCar != null)
        {
            chooseCar.RefreshUI();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        posBeginDrag = eventData.position;
    }

    /// <summary>
    /// The body is empty, but Unity delivers begin-drag and end-drag events only to objects that
    /// also implement IDragHandler.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }

    /// <summary>
    /// 向左滑看下一辆 向右滑看上一辆 滑动距离不足50不切换
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        float dx = eventData.position.x - posBeginDrag.x;
        if (dx > -50f && dx < 50f)
        {
            return;
        }
        // Example: a drag from x = 400 to x = 320 gives dx = -80, so index rises by one. A
        // 40-pixel move in either direction changes nothing.
        index += dx < 0 ? 1 : -1;
        RefreshUI();
    }
}
