/*
 * Runs the game's timing loops as coroutines on one shared MonoBehaviour, so other objects can
 * have timers run for them. Each private iterator has a public starter that returns the Coroutine
 * handle, and callers keep that handle to pass back to MyStopCoroutine. The loops read and write
 * fields on the objects passed in (a car's gold timer, an effect's show time) and the saved
 * double-reward seconds in GameData.Dynamic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the starters can only be reached after this object has awoken; a later
    /// Awake on another instance replaces it.
    /// </summary>
    public static CoroutineManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 汽车增加金子
    /// 如果在暂停或者后台，则不计算
    /// </summary>
    private IEnumerator CoroutineCarAddGold(UICarParking car)
    {
        while (car.secIntervalProduceGold > 0f)
        {
            car.secIntervalProduceGold -= Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);

            if (car.secIntervalProduceGold <= 0f)
            {
                // The timer resets before each payout, so the loop keeps running while
                // secIntervalProduceGoldMax is positive; for example, a max of 3 gives one
                // gold-add effect about every 3 seconds.
                car.secIntervalProduceGold = car.secIntervalProduceGoldMax;
                SpawnPoolManager.Instance.GetEffUICarGoldAdd().GetComponent<EffUICarGoldAdd>().Show(car.numOutputGold, car.transform.parent);
            }
        }
    }

    public Coroutine StartCoroutineEffAddGold(UICarParking car)
    {
        return StartCoroutine(CoroutineCarAddGold(car));
    }

    /// <summary>
    /// 广告翻倍奖励产出货币协程
    /// 与时间同步
    /// </summary>
    private IEnumerator CoroutineDoubleProduceGold(BoxDoubleReward box, UIFPBottom btns)
    {
        WaitForSeconds delay = new WaitForSeconds(1);
        // One tick per second, saved each tick so the remaining time survives a restart; a start
        // of 3 shows 2, 1, 0 and then ends.
        while (GameData.Dynamic.secDoubleReward > 0)
        {
            GameData.Dynamic.secDoubleReward--;
            GameData.Dynamic.SaveSecDoubleReward();
            SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).bottom.SetDoubleRewardCountdown(GameData.Dynamic.secDoubleReward);

            box.SetTextTime(GameData.Dynamic.secDoubleReward);
            yield return delay;
        }

        GameData.Dynamic.secDoubleReward = 0;
        SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).SetGoldSpeed();
        SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).bottom.StopDoubleReward();
        SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).stage.HideDoubleReward();
    }

    public Coroutine StartCoroutineDoubleProduceGold(BoxDoubleReward box, UIFPBottom btns)
    {
        return StartCoroutine(CoroutineDoubleProduceGold(box, btns));
    }

    /// <summary>
    /// 启动保存时间协程
    /// </summary>
    private IEnumerator CoroutineSaveTime()
    {
        while (true)
        {
            // Realtime wait, so saving continues when Time.timeScale is zero; the loop only ends
            // when stopped through its handle.
            yield return new WaitForSecondsRealtime(2);
            GameData.Dynamic.SaveTime();
        }
    }

    public Coroutine StartCoroutineSaveTime()
    {
        return StartCoroutine(CoroutineSaveTime());
    }

    private IEnumerator CoroutineEffAutoDisable(EffAutoDisable eff)
    {
        while (eff.secShow > 0f)
        {            
            // When secShow reaches zero or below, Hide runs, which also clears the effect's stored
            // handle.
            yield return new WaitForSecondsRealtime(Time.deltaTime);
            eff.secShow -= Time.deltaTime;
        }

        eff.Hide();
    }

    public Coroutine StartCoroutineEffAutoDisable(EffAutoDisable eff)
    {
        return StartCoroutine(CoroutineEffAutoDisable(eff));
    }

    public void MyStopCoroutine(Coroutine c)
    {
        if (c != null)
        {
            StopCoroutine(c);
        }
    }
}
