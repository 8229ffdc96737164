/*
 * Passes 2D trigger enter and exit events from UICarParking colliders to the car's sell-state
 * methods, and turns goHighLight on or off. Start turns the highlight off.
 */
using UnityEngine;

/// <summary>
/// 出售区域：拖动的车辆进入这个2D触发区域就标记为出售，离开就取消；拖车时高亮
/// </summary>
public class UIAreaSell : MonoBehaviour
{
    /// <summary>
    /// 高亮时显示的图像
    /// </summary>
    public GameObject goHighLight;

    private void Start()
    {
        LowLight();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Colliders without a UICarParking component are ignored.
        UICarParking car = other.GetComponent<UICarParking>();
        if (null != car)
        {
            car.EnterAreaSell();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        UICarParking car = other.GetComponent<UICarParking>();
        if (null != car)
        {
            car.ExitSellArea();
        }
    }

    public void HighLight()
    {
        goHighLight.SetActive(true);
    }

    public void LowLight()
    {
        goHighLight.SetActive(false);
    }
}
