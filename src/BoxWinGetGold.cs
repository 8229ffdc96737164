/*
 * Level-win reward box. The gold amount and car are static fields filled before the box is shown,
 * and the two buttons pay the amount once or twice before calling the car's GameWin.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Numerics;

public class BoxWinGetGold : Box
{
    /// <summary>
    /// These are static, so the code that opens the box fills them in first; Show reads numGold,
    /// and the payout methods read both.
    /// </summary>
    public static BigInteger numGold;
    public static Car car;
    public Button btnSingle;
    public Button btnDouble;
    public TextMeshProUGUI txtLevel;
    public TextMeshProUGUI txtGold;
    public Transform tfImageLight;

    public override void OnStart()
    {
        base.OnStart();
        if (null != btnSingle)
        {
            btnSingle.onClick.AddListener(() =>
            {
                if (GameAwake.Instance.KeyAd)
                {
                    UnityEngine.Vector2 win_point = AndroidControl.Instance.serversMessage["level_win"];
                    // This uses the same server schedule as the shop: an interstitial plays when
                    // the level is at least x and a multiple of y past it. The single payout
                    // follows in either case.
                    if (GameData.Dynamic.Level >= win_point.x && (GameData.Dynamic.Level - win_point.x) % win_point.y == 0)
                    {
                        AdControl.Instance.ShowIntAd("level_win");
                    }
                }
                GetSingle();
            });
        }
        if (null != btnDouble)
        {
            btnDouble.onClick.AddListener(() =>
            {
                if (GameAwake.Instance.KeyAd)
                {
                    // With ads on, the double payout and GameWin run only in the rewarded video's
                    // callback.
                    AdControl.Instance.ShowRwAd("level_win_double_video", GetDouble);
                }
                else
                {
                    GetDouble();
                }
            });
        }
    }

    public override void Show()
    {
        // The texts are filled before base.Show so they are current when the box appears.
        txtLevel.text = string.Format("第{0}关", GameData.Dynamic.Level);

        txtGold.text = MathTool.ToFEString((float)numGold);

        base.Show();
    }

    public override void AfterShow()
    {
        base.AfterShow();
    }

    private void GetSingle()
    {
        GameData.Dynamic.Gold += numGold;

        Coins_Flower.Instance.PlayCoinAni();

        car.GameWin();
    }

    private void GetDouble()
    {
        GameData.Dynamic.Gold += numGold * 2;

        Coins_Flower.Instance.PlayCoinAni();

        car.GameWin();
    }
}
