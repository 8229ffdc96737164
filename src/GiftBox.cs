/*
 * Controls one gift box sitting on a parking-lot cell. Show picks a sprite by type, slides the box
 * to local Y zero and then arms an auto-open timer. The box opens either on click or when the
 * timer runs out in Update. OpenOK then does the type-specific work on
 * GameData.Dynamic.cells[indexCell]: an airdrop writes a car level, a store box buys the stored
 * car level, a production box turns into a HongBao box in place, and a HongBao box clears the cell
 * and pays out a random red-envelope amount through the money page. Every path except production
 * ends by destroying the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
public class GiftBox : MonoBehaviour
{
    public Type type;
    public enum Type
    {
        Airdrop = 100,
        Production = 200,
        Store = 300,
        /// <summary>
        /// 400 matches the value Change2HongBao writes into the cell, marking that cell as holding
        /// a HongBao box.
        /// </summary>
        HongBao = 400,
    }
    public int lvStoreCar;
    public int indexCell;
    public float secShowMax;
    public float secHideMax;
    /// <summary>
    /// Remaining seconds before auto-open, where zero means disarmed. It is set to secAutoOpenMax
    /// only once the show tween finishes.
    /// </summary>
    public float secAutoOpen;
    public float secAutoOpenMax;
    public float hbNum;

    //DOTween
    public Button btn;
    public DOTweenAnimation animationDT;
    public List<Sprite> sprs;

    void Start()
    {
        btn.onClick.AddListener(OpenManual);
    }
    public void Show(int idx, Type t)
    {
        indexCell = idx;
        type = t;
        // sprs needs at least four entries, indexed 0–3 by type.
        switch (type)
        {
            case Type.Airdrop:
                btn.image.sprite = sprs[0];
                break;
            case Type.Production:
                btn.image.sprite = sprs[1];
                break;
            case Type.Store:
                btn.image.sprite = sprs[2];
                break;
            case Type.HongBao:
                // For a HongBao box this kills the idle animation and resets its scale. It then
                // sizes the image natively and moves the button down to y = -120, keeping its x.
                animationDT.transform.localScale = Vector3.one;
                animationDT.DOKill();
                btn.image.sprite = sprs[3];
                btn.transform.GetComponent<Image>().SetNativeSize();
                btn.GetComponent<RectTransform>().anchoredPosition = new Vector2(btn.GetComponent<RectTransform>().anchoredPosition.x, -120);
                break;
        }

        transform.DOLocalMoveY(0, secShowMax).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            ShowFinish();
        });
    }
    public void ShowFinish()
    {
        secAutoOpen = secAutoOpenMax;
    }
    public void Hide()
    {
        Destroy(gameObject);
    }
    public void OpenManual()
    {
        // Zeroing the timer first stops Update from calling Open again on the same box.
        secAutoOpen = 0;
        Open();
        switch (type)
        {
            //天降红包
            case Type.Airdrop:
                break;
            case Type.Production:
                break;
            // 商店大红包
            case Type.Store:
                break;
            case Type.HongBao:
                UMGameInfoMgr.Instnace.SenderTemporaryInof("all_guan_directly");
                break;
        }
           
    }

    public void Open()
    {
        VoiceManager.Instance.PlayClick();
        // For a HongBao box with the ad key on, the saved numCellHB counter drops by one if it is
        // positive. OpenOK runs in both branches, so a zero counter does not block opening.
        if (GameAwake.Instance.KeyAd && type == Type.HongBao)
        {
            if (GameData.Dynamic.numCellHB <= 0)
            {
                OpenOK();
            }
            else {
                GameData.Dynamic.numCellHB--;
                GameData.Dynamic.SaveNumCellHB();
                OpenOK();
            }
        }
        else
        {
            OpenOK();
        }

    }
    public void OpenOK()
    {
        int max = 1;

        switch (type)
        {
            case Type.Airdrop:
                // Example: LVCar 10 gives level 10 in develop mode and 9 otherwise. LVCar 1 gives
                // 1 either way, and LVCar 60 caps at 50 or 42.
                if (GameDevelop.IsDevelop)
                {
                    max = Mathf.Clamp(GameData.Dynamic.LVCar, 1, 50);
                }
                else
                {
                    max = Mathf.Clamp(GameData.Dynamic.LVCar - 1, 1, 42);
                }
                CreateCar(max);
                SingleMonoBehaviour<UIManager>.Instance.
                    FindPanle<UIFP>(UIPanelType.START_PAGE).parkingLot.ShowEffBlend(indexCell);
                Hide();
                break;
            case Type.Production:
                // No Hide here: the same object is reused and re-shown as a HongBao box.
                Change2HongBao();
                break;
            case Type.Store://商店大红包
                SpawnPoolManager.Instance.GetEffTip().GetComponent<EffTip>().
                Show(EffTip.STR_SCU, Vector3.zero, transform);
                // Buys the car level held in lvStoreCar into this cell, then refreshes the start
                // page and its buy button.
                GameData.Dynamic.BuyCar(indexCell, lvStoreCar);
                SingleMonoBehaviour<UIManager>.Instance.
                    FindPanle<UIFP>(UIPanelType.START_PAGE).RefreshUI();
                SingleMonoBehaviour<UIManager>.Instance.
                    FindPanle<UIFP>(UIPanelType.START_PAGE).bottom.RefreshBtnBuyCar();
                SingleMonoBehaviour<UIManager>.Instance.
                    FindPanle<UIFP>(UIPanelType.START_PAGE).parkingLot.ShowEffBlend(indexCell);

                Hide();
                break;
            case Type.HongBao://红包池红包
                // The cell is cleared and saved before paying out, so the saved game no longer
                // holds this box.
                GameData.Dynamic.cells[indexCell] = 0;
                GameData.Dynamic.SaveCells();
                SingleMonoBehaviour<UIManager>.Instance.
                    FindPanle<UIFP>(UIPanelType.START_PAGE).parkingLot.ShowEffBlend(indexCell);
                UpdateUI();
                SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.GETMONEY_PAGE);
                Hide();
                break;
        }
    }
    public void CreateCar(int max)
    {
        // The cell value is the car level, and SaveCells persists it before the parking lot
        // redraws.
        GameData.Dynamic.cells[indexCell] = max;
        GameData.Dynamic.SaveCells();

        SingleMonoBehaviour<UIManager>.Instance.
                    FindPanle<UIFP>(UIPanelType.START_PAGE).parkingLot.RefreshCells();
    }
    public void Change2HongBao()
    {
        GameData.Dynamic.cells[indexCell] = 400;
        GameData.Dynamic.SaveCells();
        Show(indexCell, Type.HongBao);
    }
    void Update()
    {
        OpenUpdate();
    }
    public void OpenUpdate()
    {
        // HongBao boxes never auto-open; they wait for a click.
        if (type == Type.HongBao)
        {
            return;
        }
        if (secAutoOpen > 0)
        {
            // Counts down by frame time. Once the remaining time is no more than one frame, it
            // zeroes and opens, so Open runs once per arming.
            if (secAutoOpen > Time.deltaTime)
            {
                secAutoOpen -= Time.deltaTime;

            }
            else
            {
                secAutoOpen = 0;
                Open();
            }
        }
    }

    public void UpdateUI()
    {

        hbNum = (float)GameData.Dynamic.RandomHB();
        if (hbNum < 0.01f)
            hbNum = 0.01f;

        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btnBack.gameObject.SetActive(true);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btnDouble.gameObject.SetActive(true);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btnSuper.gameObject.SetActive(false);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btn2Play.gameObject.SetActive(false);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btnGetCash.gameObject.SetActive(false);

        GetMoneyPage.hbNum = hbNum;
        GetMoneyPage.keyADRW = "cash_double_video";
        GameData.Dynamic.HB += hbNum;
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().SetText("天降红包");
    }
}
