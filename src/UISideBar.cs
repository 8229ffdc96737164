/*
 * Slide-out side menu. Start records the resting x, sets the open x 100 units further on and wires
 * the buttons. Show and Hide tween between those two points, and Show closes the menu if it is
 * already open. The other buttons open the settings, sign-in and task pages. RefreshRedPointer
 * sets the notification dots.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;



public class UISideBar : MonoBehaviour {
    public float xOri;
    public float xTgt;

    public float secMoveMax;
    public Button btnShow;
    public Button btnHide;
    public Button btnSetting;
    public Button btnSign;
    public Button btnTask;

    public GameObject goRedPointerShowBtn;
    public GameObject goRedPointerSignBtn;
    public GameObject goRedPointerTaskBtn;

    void Start() {
        xOri = transform.localPosition.x;
        xTgt = xOri + 100;

        btnShow.onClick.AddListener(Show);
        btnHide.onClick.AddListener(Hide);
        btnSetting.onClick.AddListener(ShowBoxSetting);
        btnSign.onClick.AddListener(ShowSignPage);
        btnTask.onClick.AddListener(ShowTaskPage);

        // The show button is visible only when keyNewPlayer is negative, but Show turns clicks
        // away only when it is positive.
        btnShow.gameObject.SetActive(GameData.Dynamic.keyNewPlayer < 0);
    }

    public void Show() {
        if(GameData.Dynamic.keyNewPlayer > 0) {
            return;
        }

        VoiceManager.Instance.PlayClick();
        // The checks use exact float equality, so a click in mid-tween, with x between the two
        // ends, does nothing.
        if(transform.localPosition.x == xOri) {
            btnHide.gameObject.SetActive(true);
            // SetUpdate(true) runs the tween on unscaled time, so it still moves while timeScale
            // is zero.
            transform.DOLocalMoveX(xTgt, secMoveMax).SetUpdate(true).OnComplete(() => {
            });

            // A nav event is recorded and the count is saved only when ads are enabled.
            if(GameAwake.Instance.KeyAd) {
                AdControl.Instance.RecordEvent("nav", GameData.Dynamic.Level + "");
                GameData.Dynamic.UM.data.nav++;
                GameData.Dynamic.UM.SaveUM();
            }



        }
        else if(transform.localPosition.x == xTgt) {
            Hide();
        }
    }


    public void Hide() {
        transform.DOLocalMoveX(xOri, secMoveMax).SetUpdate(true)
                 .OnComplete(() => {
                     // The hide button is turned off only once the slide back has finished.
                     btnHide.gameObject.SetActive(false);
                 });


    }

    public void ShowBoxSetting() {

        SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.SETTING_PAGE);
        SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).GetComponent<CanvasGroup>().interactable = true;
        VoiceManager.Instance.PlayClick();
    }

    public void ShowTaskPage() {

        AdControl.Instance.RecordEvent("taskp", "taskp");
        VoiceManager.Instance.PlayClick();
        // keyTaskUI works as a first-open flag: tasku is recorded once, then the flag is cleared
        // and saved. The sign page handles keySignUI the same way.
        if(GameData.Dynamic.UM.keyTaskUI) {
            AdControl.Instance.RecordEvent("tasku", "tasku");
            GameData.Dynamic.UM.keyTaskUI = false;
            GameData.Dynamic.UM.SaveKeyTaskUI();
        }
        SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.TASK_PAGE);
        SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).GetComponent<CanvasGroup>().interactable = true;
    }

    public void ShowSignPage() {

        AdControl.Instance.RecordEvent("sign_inp", "signp");
        if(GameData.Dynamic.UM.keySignUI) {
            AdControl.Instance.RecordEvent("sign_inu", "signu");
            GameData.Dynamic.UM.keySignUI = false;
            GameData.Dynamic.UM.SaveKeySignUI();
        }
        SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.SIGN_PAGE);
        VoiceManager.Instance.PlayClick();
    }

    public void RefreshRedPointer() {
        // The sign dot shows whenever the last sign-in falls on a different calendar day from
        // today.
        bool b0 = GameData.Dynamic.timeLastSign.Date != DateTime.Now.Date;
        goRedPointerSignBtn.SetActive(b0);

        bool b1 = GameData.Dynamic.HaveTaskCanFinish();
        bool b2 = GameData.Dynamic.HaveAchievementCanFinish();
        goRedPointerTaskBtn.SetActive(b1 || b2);

        // This dot mirrors the other two, so it must be set after them.
        goRedPointerShowBtn.SetActive(goRedPointerSignBtn.activeSelf || goRedPointerTaskBtn.activeSelf);
    }

    void Update() {

    }
}
