/*
 * Popup that gives num gold per claim. When KeyAd is on, claiming updates analytics counters and
 * hands Got to a rewarded ad call; otherwise Got runs at once. Got adds the gold, hides the popup
 * and logs the click.
 */
using DG.Tweening;
using System.Numerics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoxBuyGold : Box
{
    ///点击一次获取金币的值
    public static float num;

    public Button btnGot;
    public TextMeshProUGUI txtNum;
    // Start is called before the first frame update
    public override void OnStart()
    {
        base.OnStart();
        btnGot.onClick.AddListener(() => {
            ///免费领取
            if (GameAwake.Instance.KeyAd) {
                if (GameAwake.Instance.KeyAd) {
                    AdControl.Instance.RecordEvent("get_goldu", string.Concat(GameData.Dynamic.LVCar));
                    GameData.Dynamic.UM.data.get_goldu++;
                    // get_goldp is sent only while its saved counter is still zero, so it goes out
                    // once, while get_goldu counts every tap.
                    if (GameData.Dynamic.UM.data.get_goldp == 0) {
                        AdControl.Instance.RecordEvent("get_goldp", string.Concat(GameData.Dynamic.LVCar));
                        GameData.Dynamic.UM.data.get_goldp++;
                    }
                    GameData.Dynamic.UM.SaveUM();
                }
                // Got is passed to the ad call instead of being run here, so the gold is added
                // only through that callback.
                AdControl.Instance.ShowRwAd("gold_video", Got, null, null);
            }
            else {
                Got();
            }
            
        });
    }

    public override void Show()
    {
        base.Show();
        // Shows the amount in short form, e.g. num 1500 displays "x1.5k".
        txtNum.text = string.Format("x{0}", MathTool.ToFEString(num));
        if (GameAwake.Instance.KeyAd) {
            AdControl.Instance.RecordEvent("add_gold_show", string.Concat(GameData.Dynamic.LVCar));
            GameData.Dynamic.UM.data.add_gold_show++;
            GameData.Dynamic.UM.SaveUM();
        }
    }

    public override void AfterShow()
    {
        base.AfterShow();
    }

    void Got() {
        // The explicit cast drops the fraction, e.g. num 1500.7 adds 1500 gold.
        GameData.Dynamic.Gold += (BigInteger)num;
        Hide();
        if (GameAwake.Instance.KeyAd) {
            AdControl.Instance.RecordEvent("add_gold_click", string.Concat(GameData.Dynamic.LVCar));
            GameData.Dynamic.UM.data.add_gold_click++;
            GameData.Dynamic.UM.SaveUM();
        }
    }

}
