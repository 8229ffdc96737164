/*
 * Adds a car's periodic gold to the saved total, refreshes the start page's gold display, then
 * floats a "+gold" label up by offsetY under the cell for secLife seconds before the pool takes it
 * back.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// 车位上的车每个产出间隔产出的金币：加到金币总数上，并在车位上飘出"+金币"，之后回到特效池
/// </summary>
public class EffUICarGoldAdd : MonoBehaviour
{
    /// <summary>
    /// 上飘的距离
    /// </summary>
    public float offsetY = 60;
    /// <summary>
    /// 显示时长
    /// </summary>
    public float secLife = 0.8f;
    public TextMeshProUGUI txtAdd;

    public void Show(float num, Transform cell)
    {
        UIFP fp = UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE);
        // 双倍收益期间产出翻倍；小数部分舍去
        float gold = num * fp.bottom.GetDoubleRewardRate();
        // The cast to BigInteger drops the fraction. Example: num 7.3 at rate 1 adds 7 gold, and
        // num 12.5 at rate 2 adds 25.
        GameData.Dynamic.Gold += (System.Numerics.BigInteger)gold;
        fp.SetGold();

        transform.SetParent(cell);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        txtAdd.text = "+" + MathTool.ToFEString(gold);
        transform.DOLocalMoveY(offsetY, secLife);
        SpawnPoolManager.Instance.DelayRetrieve(gameObject, secLife);
    }
}
