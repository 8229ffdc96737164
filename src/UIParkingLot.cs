/*
 * Builds the parking lot from GameData.Dynamic.cells; each cell's child UICarParking is collected
 * into cars in cell order, so index i in cells, cars, gosEffBlend and the saved array names one
 * slot. RefreshCells shows a car, spawns a gift box through GameManager, empties the slot or hides
 * the cell, depending on each saved value. It also raises LVCar when a saved car level exceeds it,
 * and may open the unlock panel depending on the calculation type. UICarParking calls
 * ShowShineCells and ShowEffBlend during drags and merges, and Update runs a gift timer only while
 * keyNewPlayer is negative.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIParkingLot : MonoBehaviour
{
    public float secGift;
    public float secGiftMax;
    public List<GameObject> cells;
    public List<UICarParking> cars;
    public List<GameObject> gosEffBlend;
    void Start()
    {
        // A non-positive value keeps the gift timer stopped, since GiftUpdate only counts down
        // above zero.
        secGift = -1;
        // Negative values in the first two slots are reset to 0 so they display as empty slots.
        if (GameData.Dynamic.cells[0] < 0)
        {
            GameData.Dynamic.cells[0] = 0;
        }
        if (GameData.Dynamic.cells[1] < 0)
        {
            GameData.Dynamic.cells[1] = 0;
        }
        InitCars();
        RefreshCells();
    }
    public void InitCars()
    {
        // Appends without clearing, so cars[i] comes from cells[i] and a second call would add
        // duplicates.
        foreach (var item in cells)
        {
            cars.Add(item.GetComponentInChildren<UICarParking>(true));
        }
    }
    public void RefreshCells()
    {
        for (int i = 0; i < cars.Count; i++)
        {
            // Cell values: 1 to 99 is a car level, 100, 200 and 400 are gift boxes, 0 is empty,
            // 300 keeps the store box already placed, and any other value hides the cell.
            if (GameData.Dynamic.cells[i] > 0 && GameData.Dynamic.cells[i] < 100)
            {
                if (!cells[i].activeSelf)
                {
                    cells[i].SetActive(true);
                }
                cars[i].Init(GameData.Dynamic.cells[i]);
                cars[i].Show();
            }
            else if (GameData.Dynamic.cells[i] == 100)
            {
                // A box is created only if none exists under the cell yet, so repeated refreshes
                // do not stack boxes.
                if (null == cells[i].transform.GetComponentInChildren<GiftBox>())
                {
                    if (!cells[i].activeSelf)
                    {
                        cells[i].SetActive(true);
                    }
                    // Init() without a level keeps lv; HideNoMove hides the car without touching
                    // the saved cell.
                    cars[i].Init();
                    cars[i].HideNoMove();
                    GameManager.Instance.CreateGiftBox(i, GiftBox.Type.Airdrop);
                }
            }
            else if (GameData.Dynamic.cells[i] == 200)
            {
                if (null == cells[i].transform.GetComponentInChildren<GiftBox>())
                {
                    if (!cells[i].activeSelf)
                    {
                        cells[i].SetActive(true);
                    }
                    cars[i].Init();
                    cars[i].HideNoMove();
                    GameManager.Instance.CreateGiftBox(i, GiftBox.Type.Production);
                }
            }
            else if (GameData.Dynamic.cells[i] == 400)
            {
                if (null == cells[i].transform.GetComponentInChildren<GiftBox>())
                {
                    if (!cells[i].activeSelf)
                    {
                        cells[i].SetActive(true);
                    }
                    cars[i].Init();
                    cars[i].HideNoMove();
                    GameManager.Instance.CreateGiftBox(i, GiftBox.Type.HongBao);
                }
            }
            else if (GameData.Dynamic.cells[i] == 0)
            {
                if (!cells[i].activeSelf)
                {
                    cells[i].SetActive(true);
                }
                cars[i].Init();
                cars[i].HideNoMove();
            }
            else if (GameData.Dynamic.cells[i] != 300)
            {
                cells[i].SetActive(false);
            }
            // Clears every merge effect on each pass of the loop.
            HideAllEffBlend();
            // A saved car level above the unlocked level counts as a new unlock; with LVCar 4 and
            // a cell holding 5, LVCar becomes 5, the event is recorded and the UI refreshes.
            if (GameData.Dynamic.cells[i] < 100 && GameData.Dynamic.cells[i] > GameData.Dynamic.LVCar)
            {
                Debug.Log($"解锁新车");
                GameData.Dynamic.LVCar = GameData.Dynamic.cells[i];
                AdControl.Instance.RecordEvent("level_car", $"{GameData.Dynamic.Level}");
                UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).RefreshUI();
                switch (GameManager.Instance.TYPE_CALCULATION)
                {
                    case TypeCalculation.A:
                        {
                            // Type A opens the unlock panel only above level 5, while D and E open
                            // it for every unlock.
                            if (GameData.Dynamic.LVCar > 5)
                            {
                                UnlockCarNoHBPage.lvCar = GameData.Dynamic.LVCar;
                                UIManager.Instance.PushPanel(UIPanelType.UNLOCKCAR_NOHB_PAGE);
                            }
                            break;
                        }
                    case TypeCalculation.D:
                    case TypeCalculation.E:
                        {
                            UnlockCarNoHBPage.lvCar = GameData.Dynamic.LVCar;
                            UIManager.Instance.PushPanel(UIPanelType.UNLOCKCAR_NOHB_PAGE);
                            break;
                        }

                    default: break;
                }
            }
        }
    }
    public void ShowEffBlend(int idx)
    {
        // Turning the effect off first restarts it even if it is already active.
        gosEffBlend[idx].SetActive(false);
        gosEffBlend[idx].SetActive(true);
    }
    public void HideAllEffBlend()
    {
        foreach (var item in gosEffBlend)
        {
            item.SetActive(false);
        }
    }
    public void ShowShineCells(int idx, int lv)
    {
        for (int i = 0; i < cars.Count; i++)
        {
            if (idx == i)
            {
                // The dragged car's own slot is never lit.
                continue;
            }
            cars[i].ShowShine(lv);
        }
    }
    public void CreateProductionBox()
    {
    }
    void Update()
    {
        GiftUpdate();
    }
    public void GiftUpdate()
    {
        if (GameData.Dynamic.keyNewPlayer >= 0)
        {
            return;
        }
        if (secGift > 0)
        {
            // Counts down each frame; once the remaining time is no more than this frame's delta,
            // CreateProductionBox runs and the timer restarts at secGiftMax.
            if (secGift > Time.deltaTime)
            {
                secGift -= Time.deltaTime;
            }
            else
            {
                CreateProductionBox();
                secGift = secGiftMax;
            }
        }
    }
}
