/*
 * Popup that grants MINUTE_SUPPLY_MAX minutes of double gold production. The count in
 * timesDoubleReward decides which button shows: at 0 or 2 the green button grants the time with no
 * ad; at other counts the yellow one does, through a rewarded ad when KeyAd is on. Each grant adds
 * the seconds, saves them and restarts the start page's double-production run. Button listeners
 * exist only between AfterShow and AfterHide. If no ad was watched during the visit, closing may
 * show an interstitial.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoxDoubleReward : Box
{
    public static string STR_TIP = "获取{0}分钟加速时间";
    public static int MINUTE_SUPPLY_MAX = 6;
    public int numWatchAD;

    public Image imgBarFull;
    public Button btnFreeGreen;
    public Button btnFreeYellow;
    public TextMeshProUGUI textTip;
    public TextMeshProUGUI textTime;

    public override void OnEnter()
    {
        base.OnEnter();
        // Reset on each opening so AfterHide can tell whether a rewarded ad was started during
        // this visit.
        numWatchAD = 0;
        textTip.text = string.Format(STR_TIP, MINUTE_SUPPLY_MAX);
        RefreshBtn();
    }

    public void RefreshBtn() {
        int times = GameData.Dynamic.timesDoubleReward;
        // Keep in step with DoubleReward, which branches on the same counts.
        if (times == 0 || times == 2) {
            btnFreeGreen.gameObject.SetActive(true);
            btnFreeYellow.gameObject.SetActive(false);
        }
        else {
            btnFreeGreen.gameObject.SetActive(false);
            btnFreeYellow.gameObject.SetActive(true);
        }
    }

    public override void AfterShow()
    {
        base.AfterShow();
        // If the panel was switched off before the show tween finished, no listeners are added and
        // no show is logged.
        if(!gameObject.activeSelf) {
            return;
        }
        // Added here and removed in AfterHide, so reopening never stacks a second DoubleReward on
        // a button, and taps during the show tween do nothing.
        btnFreeGreen.onClick.AddListener(DoubleReward);
        btnFreeYellow.onClick.AddListener(DoubleReward);
        if (GameAwake.Instance.KeyAd) {
            AdControl.Instance.RecordEvent("quicken_shwou", "");
            GameData.Dynamic.UM.data.quicken_shwou++;
            if (GameData.Dynamic.UM.data.quicken_shwop == 0) {
                AdControl.Instance.RecordEvent("quicken_shwop", "");
                GameData.Dynamic.UM.data.quicken_shwop++;
            }
            
            GameData.Dynamic.UM.SaveUM();
        }
    }

    public override void AfterHide()
    {
        base.AfterHide();
        Debug.Log("RemoveAllListeners");
        btnFreeGreen.onClick.RemoveAllListeners();
        btnFreeYellow.onClick.RemoveAllListeners();
        if (GameAwake.Instance.KeyAd && numWatchAD == 0) {//展示机会 放弃
            Vector2 v2 = ControlsBase<AndroidControl>.Instance.serversMessage["half_quicken"];
            // x is the first level and y the interval, e.g. x 5 and y 3 match levels 5, 8 and 11.
            // A y of 0 gives NaN from the float remainder, which never equals 0.
            if (GameData.Dynamic.Level >= v2.x && (GameData.Dynamic.Level - v2.x) % v2.y == 0) {
                AdControl.Instance.ShowIntAd("half_quicken");
            }
        }
    }

    public void SetTextTime(float sec) {
        ///第几个球
        int num = Mathf.CeilToInt(sec / 180f);
        float tmp = 1f / 12f;
        imgBarFull.fillAmount = num * tmp;
        textTime.text = MathTool.GetStringTime(sec);
    }

    public void DoubleReward() {
        VoiceManager.Instance.PlayClick();
        int times = GameData.Dynamic.timesDoubleReward;
        if (times == 0 || times == 2) {
            DoubleRewardOK();
        }
        else {
            if (GameAwake.Instance.KeyAd) {
                // Counted before the ad is shown, so even an ad that never rewards stops the
                // interstitial in AfterHide.
                ++numWatchAD;
                AdControl.Instance.ShowRwAd("quicken_video", DoubleRewardOK, null, null);
            }
            else {
                DoubleRewardOK();
            }
        }
    }

    public void DoubleRewardOK() {
        GameData.Dynamic.timesDoubleReward++;
        GameData.Dynamic.SaveTimesDoubleReward();
        // 6 minutes add 360 seconds to whatever time is still left.
        GameData.Dynamic.secDoubleReward += MINUTE_SUPPLY_MAX * 60;
        GameData.Dynamic.SaveSecDoubleReward();
        // This panel is passed in so the bottom bar can call back into it, such as SetTextTime.
        UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).bottom.StartDoubleProduceGold(this);
        RefreshBtn();
        AdControl.Instance.RecordEvent("speedu", string.Concat(GameData.Dynamic.Level));
        if (GameData.Dynamic.UM.keyDoubleReward) {
            AdControl.Instance.RecordEvent("speedp", string.Concat(GameData.Dynamic.Level));
            GameData.Dynamic.UM.keyDoubleReward = false;
            GameData.Dynamic.UM.SaveDoubleReward();
        }
        if (GameAwake.Instance.KeyAd) {
            AdControl.Instance.RecordEvent("quicken_getu", "");
            GameData.Dynamic.UM.data.quicken_getu++;
            if (GameData.Dynamic.UM.data.quicken_getp == 0) {
                AdControl.Instance.RecordEvent("quicken_getp", "");
                GameData.Dynamic.UM.data.quicken_getp++;
            }
            
            GameData.Dynamic.UM.SaveUM();
        }
    }
}
