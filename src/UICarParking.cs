/*
 * Runs one parking-lot car slot that the player drags to sell, move to an empty slot, swap with
 * another car or merge with a car of equal level. The LV setter saves the level into
 * GameData.Dynamic.cells and reloads sell price, gold output and production interval from the
 * synthesis table row at level minus one. While a drag is in progress, the trigger callbacks
 * record either another car (tgtBlend) or a slot without a car (parentNewCell). OnEndDrag then
 * picks Sell, ChangeCell, Exchange, Blend or BackOriSeat from keySell, those two fields and the
 * levels. In a merge both cars tween and each calls BlendFinish: the car holding tgtBlend hides
 * and empties, while the car without one levels up. Show starts gold production through
 * CoroutineManager and Hide stops it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UICarParking : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Slot index into GameData.Dynamic.cells; UIParkingLot compares it against positions in its
    /// cars list.
    /// </summary>
    public int idx;
    /// <summary>
    /// Set by EnterAreaSell and ExitSellArea; when true at drag end the car is sold instead of
    /// placed.
    /// </summary>
    public bool keySell;
    /// <summary>
    /// Cleared by Blend so drag and trigger callbacks are ignored during the merge tween; Init sets
    /// it back to true.
    /// </summary>
    public bool keyCanDrag;
    public bool keyDraging;
    public float numCostGold;       //出售金币数量
    public float numOutputGold;     //产出金币数量
    public float secIntervalProduceGoldMax;     //生产时间间隔最大值

    /// <summary>
    /// Init sets -1 when no coroutine runs, so a later Show starts production and sets it to the
    /// maximum.
    /// </summary>
    public float secIntervalProduceGold;        //生产时间间隔
    /// <summary>
    /// Duration of each half of the merge tween; offsetBlendMax is the horizontal distance each
    /// half covers.
    /// </summary>
    public float secBlendMax;
    public float offsetBlendMax;
    public Coroutine coroutineProduceGold;      //生产金币协程

    /// <summary>
    /// Level 0 means the slot is empty.
    /// </summary>
    private int lv;
    public Vector3 posOri;
    /// <summary>
    /// Car position minus pointer position at drag start, so the car keeps its grab point instead
    /// of jumping to the pointer.
    /// </summary>
    public Vector3 offset;
    public Image img;
    public GameObject goTextLV;
    public GameObject goCellShine;
    public Transform parentOri;
    public Transform parentDraging;
    public Transform parentNewCell;
    public RectTransform rtf;

    public TextMeshProUGUI textLV;
    public UICarParking tgtBlend;
    public UICarParkingFade carFade;
    public List<Sprite> spriteCar;

    public int LV
    {
        get
        {
            return lv;
        }
        set
        {
            // Levels are capped at 50, so 51 becomes 50, which is the level OnEndDrag refuses to
            // merge or swap.
            lv = Mathf.Min(value, 50);
            // The table row index is the level minus one; an empty slot (level 0) gives -1 and
            // takes the else branch, which zeros all values.
            int idxTab = lv - 1;
            if (idxTab >= 0)
            {
                // An occupied cell turns its collider off and an empty cell keeps it on, which
                // lets a dragged car's trigger report the empty cell as parentNewCell.
                transform.parent.GetComponent<CircleCollider2D>().enabled = false;
                numCostGold = MathTool.ToFEfloat(GameData.Static.tabSynthetize.data[idxTab].sell_gold);
                numOutputGold = MathTool.ToFEfloat(GameData.Static.tabSynthetize.data[idxTab].output_gold);
                // Table interval is in milliseconds, so 2500 becomes 2.5 seconds.
                secIntervalProduceGoldMax = GameData.Static.tabSynthetize.data[idxTab].gold_interval / 1000f;
            }
            else
            {
                transform.parent.GetComponent<CircleCollider2D>().enabled = true;
                numCostGold = 0;
                numOutputGold = 0;
                secIntervalProduceGoldMax = 0;
            }
            // Every assignment is saved at once, including the swaps in Exchange and the LV = 0
            // resets.
            GameData.Dynamic.cells[idx] = lv;
            GameData.Dynamic.SaveCells();
            textLV.text = $"{lv}";
        }
    }
    #region UI和数字
    private void Start()
    {
        parentDraging = UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).tfDragCarSeat;
        rtf = transform.GetComponent<RectTransform>();
    }
    /// <summary>
    /// Only acts during a drag: a collider carrying a car becomes the merge or swap target, and any
    /// other collider leaves tgtBlend null and is stored as the empty destination slot.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!keyCanDrag)
        {
            return;
        }
        if (!keyDraging)
        {
            return;
        }
        tgtBlend = collision.GetComponent<UICarParking>();
        if (null == tgtBlend)
        {
            parentNewCell = collision.transform;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!keyCanDrag)
        {
            return;
        }
        // Leaving any collider clears both choices, so a drop outside every slot returns the car.
        tgtBlend = null;
        parentNewCell = null;
    }
    #endregion

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!keyCanDrag)
        {
            return;
        }
        // With more than one touch the drag never starts, keyDraging stays false and OnEndDrag
        // returns early.
        if (Input.touches.Length > 1)
        {
            return;
        }
        keyDraging = true;
        // Saved for BackOriSeat and Hide to put the car back.
        posOri = transform.position;
        // Moved under the drag layer for the duration of the drag.
        transform.SetParent(parentDraging);
        // Lights every other cell whose car has the same level as a merge hint; this slot is
        // skipped.
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).parkingLot.ShowShineCells(idx, LV);
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rtf, eventData.position, eventData.pressEventCamera, out Vector3 globalMousePos);
        offset = transform.position - globalMousePos;
        SetDraggedPosition(eventData);
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).bottom.areaSell.HighLight();
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (!keyCanDrag)
        {
            return;
        }
        if (Input.touches.Length > 1)
        {
            return;
        }
        SetDraggedPosition(eventData);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!keyCanDrag)
        {
            return;
        }
        if (!keyDraging)
        {
            return;
        }
        keyDraging = false;
        SetDraggedPosition(eventData);
        if (keySell)
        {
            //判断出售
            if (LV < GameData.Dynamic.LVCar)
            {
                Sell();
            }
            else
            {
                EffTip effTip = SpawnPoolManager.Instance.GetEffTip().GetComponent<EffTip>();
                effTip.Show(EffTip.STR_DELETE, Vector3.zero, UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).transform);
                BackOriSeat();
            }
        }
        else
        {
            //判断是否交换或者合成
            if (null == tgtBlend)
            {
                if (null == parentNewCell)
                {
                    BackOriSeat();
                }
                else
                {
                    UICarParking otherUICP = parentNewCell.GetComponentInChildren<UICarParking>(true);
                    // A saved value of 0 means the destination is empty; any other value, such as
                    // a gift box code, sends the car back.
                    if (GameData.Dynamic.cells[otherUICP.idx] == 0)
                    {
                        ChangeCell();
                    }
                    else
                    {
                        BackOriSeat();
                    }
                }
            }
            else
            {
                // A level 50 car can neither merge nor swap and goes back.
                if (LV < 50)
                {
                    if (LV == tgtBlend.LV)
                    {
                        Blend();
                    }
                    else
                    {
                        Exchange();
                    }
                }
                else
                {
                    BackOriSeat();
                }
            }
        }
        // -1 matches no slot index and no level, so every shine turns off.
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).parkingLot.ShowShineCells(-1, -1);
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).bottom.areaSell.LowLight();
    }
    public void SetDraggedPosition(PointerEventData eventData)
    {
        // Moves only when the pointer ray hits the rectangle's plane.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rtf, eventData.position, eventData.pressEventCamera, out Vector3 globalMousePos))
        {
            rtf.position = globalMousePos + offset;
        }
    }
    /// <summary>
    /// Sets and saves the level, then picks sprite LV - 1, so level 3 shows spriteCar[2]; a level
    /// below 1 has no sprite.
    /// </summary>
    public void Init(int lv)
    {
        LV = lv;
        img.sprite = spriteCar[LV - 1];
        Init();
    }
    /// <summary>
    /// 交换或合成后恢复初始状态
    /// </summary>
    public void Init()
    {
        keySell = false;
        keyCanDrag = true;
        tgtBlend = null;
        carFade.Set(LV);
        // Takes the current parent as the home slot, so this must run while the car sits in its
        // cell, not in the drag layer.
        parentOri = transform.parent;
        transform.localScale = Vector3.one;
        if (null == coroutineProduceGold)
        {
            // -1 lets the next Show start the production coroutine.
            secIntervalProduceGold = -1;
        }
    }
    /// <summary>
    /// Raises the level by one; a level above the best unlocked one updates the saved car index to
    /// LV - 1, and the per-level car count and production interval restart for the new level.
    /// </summary>
    public void LVUp()
    {
        Init(LV + 1);
        if(LV > GameData.Dynamic.LVCar)
        {
            GameData.Dynamic.IndexCar = LV - 1;
            GameData.Dynamic.SaveIndexCar();
            UIFP.indexCar = GameData.Dynamic.IndexCar;
        }
        secIntervalProduceGold = secIntervalProduceGoldMax;
        GameData.Dynamic.numsCar[LV - 1]++;
        GameData.Dynamic.SaveNumCar();
        carFade.Set(LV);
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).RefreshUI();
    }
    public void Show()
    {
        gameObject.SetActive(true);
        goTextLV.SetActive(true);
        carFade.Show();
        //若生产金币协程不存在 且 生产时间间隔为负或零, 则开启生产金币协程
        if (null == coroutineProduceGold && secIntervalProduceGold <= 0)
        {
            secIntervalProduceGold = secIntervalProduceGoldMax;
            coroutineProduceGold = CoroutineManager.Instance.StartCoroutineEffAddGold(this);
        }
    }
    /// <summary>
    /// Returns the car to its home parent and position and saves the slot as 0 without changing lv;
    /// callers set LV = 0 afterwards.
    /// </summary>
    public void Hide()
    {
        transform.SetParent(parentOri);
        transform.position = posOri;
        transform.localScale = Vector3.one;
        HideNoMove();
        GameData.Dynamic.cells[idx] = 0;
        GameData.Dynamic.SaveCells();
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).RefreshUI();
        if (null != coroutineProduceGold)
        {
            CoroutineManager.Instance.MyStopCoroutine(coroutineProduceGold);
        }
        coroutineProduceGold = null;
    }
    public void HideNoMove()
    {
        gameObject.SetActive(false);
        goTextLV.SetActive(false);
        carFade.Hide();
    }
    public void ShowShine(int lv)
    {
        goCellShine.SetActive(lv == LV);
    }
    public void HideShine()
    {
        goCellShine.SetActive(false);
    }

    public void EnterAreaSell()
    {
        keySell = true;
    }
    public void ExitSellArea()
    {
        keySell = false;
    }
    public void Sell()
    {
        VoiceManager.Instance.PlaySell();
        Coins_Flower.Instance.PlayCoinAni(null);
        // The float price is cast to BigInteger, which drops any fraction.
        GameData.Dynamic.Gold += (System.Numerics.BigInteger)numCostGold;

        Hide();
        // Zeroing the level also clears the prices and turns the cell collider back on.
        LV = 0;

        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).RefreshUI();
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).bottom.ShowEffSell();
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).bottom.RefreshBtnBuyCar();

    }

    /// <summary>
    /// The dragged car snaps onto the target's parent and position, then both cars play mirrored
    /// tweens; the target's faded image is hidden.
    /// </summary>
    public void Blend()
    {
        if (null == tgtBlend)
        {
            return;
        }
        keyCanDrag = false;
        transform.SetParent(tgtBlend.transform.parent);
        transform.position = tgtBlend.transform.position;
        MoveBlend(1);
        tgtBlend.MoveBlend(-1);
        tgtBlend.carFade.Hide();
    }
    public void MoveBlend(float sign)
    {
        // Moves out by offsetBlendMax * sign and back; with an offset of 50 the dragged car (sign
        // 1) goes to x - 50 and returns, while the target (sign -1) goes to x + 50.
        transform.DOLocalMoveX(transform.localPosition.x - offsetBlendMax * sign, secBlendMax).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            transform.DOLocalMoveX(transform.localPosition.x + offsetBlendMax * sign, secBlendMax).SetEase(Ease.InQuint).OnComplete(() =>
            {
                BlendFinish();
            });
        });

    }
    /// <summary>
    /// Both cars reach this when their tweens end; whether tgtBlend is set decides which car
    /// upgrades and which empties.
    /// </summary>
    public void BlendFinish()
    {
        if (null == tgtBlend)
        {
            Debug.Log($"无合成目标是被动方,被动方升级为新车");
            // When keyNewPlayer is 2, the onboarding step advances once; the analytics event is
            // recorded only if KeyAd is set and UM Guide is 1.
            if (GameData.Dynamic.keyNewPlayer == 2)
            {
                GameData.Dynamic.keyNewPlayer++;
                GameData.Dynamic.SaveNewPlayer();
                UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).ShowGuideBtnStart2();
                if (GameAwake.Instance.KeyAd && GameData.Dynamic.UM.data.Guide == 1)
                {
                    AdControl.Instance.RecordEvent("Guide", "2");
                    GameData.Dynamic.UM.data.Guide++;
                    GameData.Dynamic.UM.SaveUM();//记录完成宣告第二辆车解锁引导事件
                }
            }

            VoiceManager.Instance.PlayBlend();
            GameData.Dynamic.numBlendCar++;
            GameData.Dynamic.SaveNumBlendCar();
            LVUp();
            UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).parkingLot.ShowEffBlend(idx);
            UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).NumBlendCar++;
            UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).sideBar.RefreshRedPointer();
            float rate = 0.1f;
            if (GameData.Dynamic.LVCar >= 10 && Random.Range(0, 100) < 10 * rate)
            {
            }
        }
        else
        {
            Debug.Log($"有合成目标是主动方,主动方返回之前的位置并隐藏");
            // The dragged car returns home hidden and empty, and the target's own BlendFinish
            // upgrades it.
            Hide();
            LV = 0;
        }
        tgtBlend = null;
    }
    public void BackOriSeat()
    {
        transform.SetParent(parentOri);
        transform.position = posOri;
        transform.localScale = Vector3.one;
        tgtBlend = null;
    }
    /// <summary>
    /// Copies this level into the empty slot's car and shows it, then empties this slot.
    /// </summary>
    public void ChangeCell()
    {
        Debug.Log("ChangeSeat");
        UICarParking otherUICP = parentNewCell.GetComponentInChildren<UICarParking>(true);
        otherUICP.Init(LV);
        otherUICP.Show();
        Hide();
        LV = 0;
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).RefreshUI();
    }
    public void Exchange()
    {
        // Kept in a local because BackOriSeat clears tgtBlend.
        UICarParking otherUICP = tgtBlend;
        BackOriSeat();
        // Swaps the two levels; each assignment saves its own slot.
        int tmp = otherUICP.LV;
        otherUICP.LV = LV;
        LV = tmp;
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).RefreshUI();
    }
}
