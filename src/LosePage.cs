/*
 * Handles a failed level. If GameManager says a revive was already used, the panel goes straight
 * to its end state with only the back button. Otherwise a three-second ring and digit countdown
 * runs first, and when it ends the revive button gives way to back. When ads are on, the "u"
 * counters rise on every showing, and the "p" events fire once per level by storing the last level
 * seen. Revive may play a rewarded ad before reviving the car. Back may show an interstitial on
 * server-configured levels and then returns to the start page.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//失败页面
public class LosePage : BasePanel
{

    /// <summary>
    /// Formatted with the current level number for the title.
    /// </summary>
    public static string STR_TITLE = "第{0}关";

    public float secCountdown = 0;

    public GameObject goTip;

    public GameObject goTitle;
    public GameObject goCountdown;

    //按钮
    public Button btnBack;
    public Button btnRevive;
    public Image imgCircleYellow;
    public TextMeshProUGUI textTitle;
    public TextMeshProUGUI textCountdown;


    void Start()
    {
        btnBack.onClick.AddListener(Back2FP);
        btnRevive.onClick.AddListener(Revive);
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Resets to the countdown layout on each entry, since the last visit may have left the end
        // state showing.
        goTip.SetActive(false);

        goTitle.SetActive(false);

        goCountdown.SetActive(true);
        btnBack.gameObject.SetActive(false);
        btnRevive.gameObject.SetActive(true);

        textTitle.text = string.Format(STR_TITLE, GameData.Dynamic.Level);

        imgCircleYellow.fillAmount = 1;

        if (GameManager.Instance.keyHasRevive)
        {
            if(GameAwake.Instance.KeyAd)
            {
                //失败复活离开统计
                AdControl.Instance.RecordEvent("fail_againu", "" + GameData.Dynamic.Level);
                GameData.Dynamic.UM.data.fail_againu++;
                // A stored level that differs from the current one means this level has not been
                // counted yet, so the "p" event fires once and the level is stored.
                if (GameData.Dynamic.UM.data.fail_againp != GameData.Dynamic.Level)
                {
                    AdControl.Instance.RecordEvent("fail_againp", "" + GameData.Dynamic.Level);
                    GameData.Dynamic.UM.data.fail_againp = GameData.Dynamic.Level;
                }
                GameData.Dynamic.UM.SaveUM();
            }

            goTip.SetActive(true);

            goTitle.SetActive(true);

            goCountdown.SetActive(false);
            btnBack.gameObject.SetActive(true);
            btnRevive.gameObject.SetActive(false);

            // Returning here skips the countdown, so a second failure after a revive offers only
            // the way back.
            return;
        }
        if(GameAwake.Instance.KeyAd)
        {
            //复活弹框出现
            AdControl.Instance.RecordEvent("revive_showu", "" + GameData.Dynamic.Level);
            GameData.Dynamic.UM.data.revive_showu++;
            if (GameData.Dynamic.UM.data.revive_showp != GameData.Dynamic.Level)
            {
                AdControl.Instance.RecordEvent("revive_showp", "" + GameData.Dynamic.Level);
                GameData.Dynamic.UM.data.revive_showp = GameData.Dynamic.Level;
            }
            GameData.Dynamic.UM.SaveUM();
        }


        // Reset to 3 because the tween takes this value as its duration.
        secCountdown = 3;
        imgCircleYellow.DOFillAmount(0, 3);
        DOTween.To(() => secCountdown,
                   x => secCountdown = x,
                   0,
                   secCountdown).SetUpdate(false).OnUpdate(() =>
                       {
                           // Rounds up, so 1.2 seconds left shows "2".
                           textCountdown.text = Mathf.CeilToInt(secCountdown) + "";
                       }).OnComplete(() =>
                       {
                           // The same end layout as the already-revived branch: tip and title on,
                           // back shown, revive hidden.
                           goTip.SetActive(true);

                           goTitle.SetActive(true);

                           goCountdown.SetActive(false);
                           btnBack.gameObject.SetActive(true);
                           btnRevive.gameObject.SetActive(false);
                       });

    }

    public void Back2FP()
    {
        VoiceManager.Instance.PlayClick();

        if(GameAwake.Instance.KeyAd)
        {
            //游戏失败，按服务器配置的起始关卡和间隔弹插屏广告
            Vector2 levelFail = AndroidControl.Instance.serversMessage["level_fail"];
            // levelFail.x is the first level and levelFail.y the interval. With x = 5 and y = 3,
            // the ad shows on levels 5, 8 and 11 but not on 4 or 6.
            if (GameData.Dynamic.Level >= levelFail.x && (GameData.Dynamic.Level - levelFail.x) % levelFail.y == 0)
            {
                AdControl.Instance.ShowIntAd("level_fail");
            }
        }

        Back2FPOK();
    }

    public void Back2FPOK()
    {
        UIManager.Instance.PushPanel(UIPanelType.START_PAGE);
        GameManager.Instance.ClearScene();
        TimerManager.Instance.ReMoveAllTimer();
    }

    public void Revive()
    {
        VoiceManager.Instance.PlayClick();

        // levelRevive keeps the highest level that logged a revive, so the event is recorded once
        // per level.
        if(GameData.Dynamic.UM.levelRevive < GameData.Dynamic.Level)
        {
            GameData.Dynamic.UM.levelRevive = GameData.Dynamic.Level;
            AdControl.Instance.RecordEvent("revive", "" + GameData.Dynamic.UM.levelRevive);
            GameData.Dynamic.UM.SaveLevelRevive();
        }

        if(GameAwake.Instance.KeyAd)
        {
            // ReviveOK is the ad callback; the fh_video event is recorded right after the ad is
            // requested.
            AdControl.Instance.ShowRwAd("revive_vieo", ReviveOK);
            AdControl.Instance.RecordEvent("fh_video", "" + GameData.Dynamic.Level);
        }
        else
        {
            ReviveOK();
        }
        
    }

    public void ReviveOK()
    {
        // Pops the lose panel back to the game page, revives the car, then re-runs the game page's
        // entry setup.
        UIManager.Instance.BackToLastPanel();
        GameManager.Instance.ReviveCar();

        UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).OnEnterDo();
    }
}
