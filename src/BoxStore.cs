/*
 * Shop box listing one row per car level, each with a gold buy button and a video buy button. Rows
 * are refreshed on every entry and after each purchase, greyed, enabled or marked by the player's
 * highest car level and the active calculation type. A gold purchase places the car on a free cell
 * at once, while a video purchase spawns a store gift box holding it. Requesting a video during a
 * visit suppresses the interstitial shown when the box closes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Numerics;
using DG.Tweening;

public class BoxStore : Box
{
    /// <summary>
    /// Counts rewarded videos requested in the current visit; it is reset on each entry and read on
    /// hide.
    /// </summary>
    public int numWatchAD;
    public Material materialBlackWhite;
    public Transform tfContent;
    public ScrollRect scrollRect;
    /// <summary>
    /// Index 0 is the sprite for a buy button the player can afford, index 1 for one they cannot
    /// yet afford.
    /// </summary>
    public List<Sprite> sprBtnBuy=new List<Sprite>();

    public override void OnStart()
    {
        base.OnStart();
        // Row i sells car level i+1; its child 2 holds the gold buy button and its child 3 the
        // video buy button.
        for (int i = 0; i < tfContent.childCount; i++)
        {
            Button btn = tfContent.GetChild(i).GetChild(2).GetComponentInChildren<Button>(true);
            Button btnAD = tfContent.GetChild(i).GetChild(3).GetComponentInChildren<Button>(true);

            btn.onClick.AddListener(SetBuyID(i + 1, btn));
            btnAD.onClick.AddListener(SetADBuyID(i + 1, btnAD));
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        numWatchAD = 0;

        RefreshCarItem();
    }

    /// <summary>
    /// Building the listener in a separate method gives each row its own copy of the level and
    /// button, since a lambda written inside the for loop would capture the single shared loop
    /// variable and see its final value.
    /// </summary>
    UnityEngine.Events.UnityAction SetBuyID(int i, Button b)
    {
        return () => BuyCar(i, b);
    }

    UnityEngine.Events.UnityAction SetADBuyID(int i,Button b)
    {
        return () => ADBuyCar(i, b);
    }

    public override void AfterShow()
    {
        base.AfterShow();
        // A normalized position of 1 is the top of the list, so the shop always opens on its first
        // rows.
        scrollRect.verticalNormalizedPosition = 1;

        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.RecordEvent("shop_showu", GameData.Dynamic.LVCar + "");
            GameData.Dynamic.UM.data.shop_showu++;

            // shop_showu is reported on every opening, shop_showp only once per player because its
            // saved counter stays above zero afterwards.
            if (GameData.Dynamic.UM.data.shop_showp == 0)
            {
                AdControl.Instance.RecordEvent("shop_showp", GameData.Dynamic.LVCar + "");
                GameData.Dynamic.UM.data.shop_showp++;
            }
            GameData.Dynamic.UM.SaveUM();
        }
    }

    public override void AfterHide()
    {
        base.AfterHide();

        if (GameAwake.Instance.KeyAd && numWatchAD == 0)
        {
            // The server pair gives x as the first level and y as the interval; with x = 3 and y =
            // 2 the interstitial plays on levels 3, 5, 7 and so on.
            UnityEngine.Vector2 value = AndroidControl.Instance.serversMessage["half_shop"];
            if (GameData.Dynamic.Level >= value.x && (GameData.Dynamic.Level - value.x) % value.y == 0)
            {
                AdControl.Instance.ShowIntAd("half_shop");
            }
        }
    }

    public void RefreshCarItem()
    {
        BigInteger price;
        for (int i = 0; i < tfContent.childCount; i++)
        {
            // For each row, child 1 is the background, greyed by the black-white material; child 2
            // is the buy button, child 3 the got marker and child 4 the lock.
            Transform tfContrastBG = tfContent.GetChild(i).GetChild(1);
            Transform tfBuyPrice = tfContent.GetChild(i).GetChild(2);
            Transform tfGot = tfContent.GetChild(i).GetChild(3);
            Transform tfLock = tfContent.GetChild(i).GetChild(4);

            price = GetPrice(i + 1);
            tfBuyPrice.GetComponentInChildren<TextMeshProUGUI>(true).text = MathTool.ToFEString((float)price);
            switch (GameManager.Instance.TYPE_CALCULATION)
            {
                case TypeCalculation.A:
                case TypeCalculation.D:
                    // For types A and D at car level 1 or 2, only the first row is buyable and all
                    // others are greyed.
                    if (GameData.Dynamic.LVCar <= 2)
                    {
                        if (i == 0)
                        {
                            tfContrastBG.GetComponent<Image>().material = null;
                            tfBuyPrice.gameObject.SetActive(true);
                            tfBuyPrice.GetComponent<Image>().sprite = GameData.Dynamic.Gold >= GetPrice(i + 1) ? sprBtnBuy[0] : sprBtnBuy[1];
                            tfGot.gameObject.SetActive(false);
                            tfLock.gameObject.SetActive(false);
                        }
                        else
                        {
                            tfContrastBG.GetComponent<Image>().material = materialBlackWhite;
                            tfBuyPrice.gameObject.SetActive(false);
                            tfGot.gameObject.SetActive(false);
                            tfLock.gameObject.SetActive(false);
                        }
                    }
                    else if ((GameData.Dynamic.LVCar > 2 && GameData.Dynamic.LVCar <= 43))
                    {
                        // For levels 3 to 43 a window of rows is buyable. Example with LVCar = 10:
                        // rows 0 to 3 are greyed, rows 4 to 7 (levels 5 to 8) are buyable, row 8
                        // (level 9) shows got, and rows 9 onward are greyed.
                        if (i < GameData.Dynamic.LVCar - 5 - 1)
                        {
                            tfContrastBG.GetComponent<Image>().material = materialBlackWhite;
                            tfBuyPrice.gameObject.SetActive(false);
                            tfGot.gameObject.SetActive(false);
                            tfLock.gameObject.SetActive(false);
                        }
                        else if (i < GameData.Dynamic.LVCar - 1 - 1)
                        {
                            tfContrastBG.GetComponent<Image>().material = null;
                            tfBuyPrice.gameObject.SetActive(true);
                            tfBuyPrice.GetComponent<Image>().sprite = GameData.Dynamic.Gold >= GetPrice(i + 1) ? sprBtnBuy[0] : sprBtnBuy[1];
                            tfGot.gameObject.SetActive(false);
                            tfLock.gameObject.SetActive(false);
                        }
                        else if (i == GameData.Dynamic.LVCar - 1 - 1)
                        {
                            tfContrastBG.GetComponent<Image>().material = null;
                            tfBuyPrice.gameObject.SetActive(false);
                            tfGot.gameObject.SetActive(true);
                            tfLock.gameObject.SetActive(false);
                        }
                        else
                        {
                            tfContrastBG.GetComponent<Image>().material = materialBlackWhite;
                            tfBuyPrice.gameObject.SetActive(false);
                            tfGot.gameObject.SetActive(false);
                            tfLock.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // Above level 43 the first 42 rows are buyable and row 42 shows got. Later
                        // rows are locked, in colour up to the player's level and grey beyond it.
                        if (i < 42)
                        {
                            tfContrastBG.GetComponent<Image>().material = null;
                            tfBuyPrice.gameObject.SetActive(true);
                            tfBuyPrice.GetComponent<Image>().sprite = GameData.Dynamic.Gold >= GetPrice(i + 1) ? sprBtnBuy[0] : sprBtnBuy[1];
                            tfGot.gameObject.SetActive(false);
                            tfLock.gameObject.SetActive(false);
                        }
                        else if (i == 42)
                        {
                            tfContrastBG.GetComponent<Image>().material = null;
                            tfBuyPrice.gameObject.SetActive(false);
                            tfGot.gameObject.SetActive(true);
                            tfLock.gameObject.SetActive(false);
                        }
                        else
                        {
                            tfBuyPrice.gameObject.SetActive(false);
                            tfGot.gameObject.SetActive(false);
                            tfLock.gameObject.SetActive(true);

                            if(i<= GameData.Dynamic.LVCar -1)
                                tfContrastBG.GetComponent<Image>().material = null;
                            else
                                tfContrastBG.GetComponent<Image>().material = materialBlackWhite;
                        }
                    }
                    break;
                case TypeCalculation.E:
                    // For type E up to level 7, only the first row is buyable. Above that, rows
                    // below LVCar - 6 are buyable and the rest greyed, so LVCar = 9 opens rows 0
                    // to 2.
                    if (GameData.Dynamic.LVCar <= 7)
                    {
                        if (i == 0)
                        {
                            tfContrastBG.GetComponent<Image>().material = null;
                            tfBuyPrice.gameObject.SetActive(true);
                            tfBuyPrice.GetComponent<Image>().sprite = GameData.Dynamic.Gold >= GetPrice(i + 1) ? sprBtnBuy[0] : sprBtnBuy[1];
                            tfGot.gameObject.SetActive(false);
                            tfLock.gameObject.SetActive(false);
                        }
                        else
                        {
                            tfContrastBG.GetComponent<Image>().material = materialBlackWhite;
                            tfBuyPrice.gameObject.SetActive(false);
                            tfGot.gameObject.SetActive(false);
                            tfLock.gameObject.SetActive(false);
                        }
                    }
                    else
                    {

                        if (i < GameData.Dynamic.LVCar - 6)
                        {
                            tfContrastBG.GetComponent<Image>().material = null;
                            tfBuyPrice.gameObject.SetActive(true);
                            tfBuyPrice.GetComponent<Image>().sprite = GameData.Dynamic.Gold >= GetPrice(i + 1) ? sprBtnBuy[0] : sprBtnBuy[1];
                            tfGot.gameObject.SetActive(false);
                            tfLock.gameObject.SetActive(false);
                        }
                        else
                        {
                            tfContrastBG.GetComponent<Image>().material = materialBlackWhite;
                            tfBuyPrice.gameObject.SetActive(false);
                            tfGot.gameObject.SetActive(false);
                            tfLock.gameObject.SetActive(false);
                        }
                    }
                    break;
                // Other calculation types only update the price text and leave row visibility as
                // it was.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// The price for a one-based level is buy_gold times add_gold raised to the number of times
    /// that level was bought, computed in float and truncated on conversion. Example: a base of
    /// 100, a factor of 1.07 and 2 purchases give 100 × 1.1449 = 114.49, so 114.
    /// </summary>
    public BigInteger GetPrice(int lv)
    {
        float firstP = MathTool.ToFEfloat(GameData.Static.tabSynthetize.data[lv - 1].buy_gold);
        float secondP = Mathf.Pow(GameData.Static.tabSynthetize.data[lv - 1].add_gold, GameData.Dynamic.numsCarBuy[lv - 1]);
        return (BigInteger)(firstP * secondP);
    }

    public void BuyCar(int lv,Button b)
    {
        VoiceManager.Instance.PlayClick();
        SingleMonoBehaviour<UIManager>.Instance.TFNarrow(b.transform, 0.9f, 0.05f);

        // Gold is checked before free cells, so a player short of both sees the fail tip; each
        // failure returns before any purchase or report.
        if (GameData.Dynamic.Gold < GetPrice( lv))
        {
            SpawnPoolManager.Instance.GetEffTip().GetComponent<EffTip>().Show(EffTip.STR_FAIL, UnityEngine.Vector3.zero, transform);
            return;
        }
        if (!GameData.Dynamic.HaveVacancyCell())
        {
            SpawnPoolManager.Instance.GetEffTip().GetComponent<EffTip>().Show(EffTip.STR_FULL, UnityEngine.Vector3.zero, transform);
            return;
        }

        BuyCarOK(lv,GetPrice(lv));

        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.RecordEvent("shop_buy", lv + "");
            GameData.Dynamic.UM.data.shop_buy++;
            GameData.Dynamic.UM.SaveUM();
        }
    }

    public void ADBuyCar(int lv, Button b)
    {
        VoiceManager.Instance.PlayClick();
        SingleMonoBehaviour<UIManager>.Instance.TFNarrow(b.transform, 0.9f, 0.05f);

        // The free cell is checked before the video, so a full board never shows the ad.
        if (!GameData.Dynamic.HaveVacancyCell())
        {
            SpawnPoolManager.Instance.GetEffTip().GetComponent<EffTip>().Show(EffTip.STR_FULL, UnityEngine.Vector3.zero, transform);
            return;
        }

        if (GameAwake.Instance.KeyAd)
        {
            // The count rises before the video is shown, so the closing interstitial is skipped
            // whether or not the reward callback runs.
            ++numWatchAD;
            // With ads on, the car arrives later as a store gift box when the reward comes;
            // without ads it is placed at once for a price of 0.
            AdControl.Instance.ShowRwAd("shop_car_video", () => CreateBoxStoreCar(lv));
            Debug.Log("ADBuyCar 1");
        }
        else
        {
            BuyCarOK(lv, 0);
            Debug.Log("ADBuyCar 2");
        }

        // The shop_video_buy report is sent when the video is requested, not when its reward
        // arrives.
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.RecordEvent("shop_video_buy", lv + "");
            GameData.Dynamic.UM.data.shop_video_buy++;
            GameData.Dynamic.UM.SaveUM();
        }
    }

    public void CreateBoxStoreCar(int lv)
    {
        // The chosen cell is set to 300 and saved. That value lies outside the 1 to 99 range that
        // offline income counts as a car, and the gift box created there carries the level to
        // deliver.
        int i = GameData.Dynamic.GetVacancyCellRandom();
        GameData.Dynamic.cells[i] = 300;
        GameData.Dynamic.SaveCells();
        GiftBox giftBox = GameManager.Instance.CreateGiftBox(i, GiftBox.Type.Store);
        giftBox.lvStoreCar = lv;
    }

    public void BuyCarOK(int lv,BigInteger price)
    {
        SpawnPoolManager.Instance.GetEffTip().GetComponent<EffTip>().Show(EffTip.STR_SCU, UnityEngine.Vector3.zero, transform);

        // BuyCar takes the first free cell from GetVacancyCell, and both callers have already
        // checked that one exists. The store rows and start page are then refreshed so prices and
        // buttons reflect the new purchase count.
        GameData.Dynamic.BuyCar(GameData.Dynamic.GetVacancyCell(), lv, price);
        RefreshCarItem();
        SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).RefreshUI();
        SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).bottom.RefreshBtnBuyCar();
        // This event is recorded on every purchase, gold or video, without checking the ad flag.
        AdControl.Instance.RecordEvent("shop_car_video", lv + "");
    }
}
