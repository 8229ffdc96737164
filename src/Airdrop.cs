/*
 * Shows a pop-up gift that scales in and, on click, either plays a rewarded ad or grants a 24-hour
 * gold award straight away through the award page. It then scales out and restarts the start
 * page's airdrop timer. When the ad key is on, showing and claiming each log an analytics event
 * with the level and bump a saved counter. UpdateUI rolls a random red-envelope amount, adds it to
 * the player's total and prepares the money page with three of its buttons hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class Airdrop : MonoBehaviour
{
    public float secShowMax;
    public float secHideMax;
    public Button btn;
    void Start()
    {
        btn.onClick.AddListener(OnClick);
    }

    public void Show()
    {
        // Activates before tweening, because the scale grows from its current value up to one over
        // secShowMax seconds. HideQuick leaves that value at zero.
        gameObject.SetActive(true);
        transform.DOScale(Vector3.one, secShowMax).OnComplete(() =>
        {

        });
        //埋点
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.RecordEvent("gift_show", "" + GameData.Dynamic.Level);
            GameData.Dynamic.UM.data.gift_show++;
            GameData.Dynamic.UM.SaveUM();
        }
    }
    public void Hide()
    {
        // HideQuick runs only when the shrink tween completes, so the airdrop timer restarts after
        // the animation rather than at click time.
        transform.DOScale(Vector3.zero, secHideMax).OnComplete(() =>
        {
            HideQuick();
        });
    }
    public void HideQuick()
    {   
        SingleMonoBehaviour<UIManager>.Instance.
            FindPanle<UIFP>(UIPanelType.START_PAGE).stage.StartAirdorpTiming();
        transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
    }

    public void OnClick()
    {
        VoiceManager.Instance.PlayClick();
        if (GameAwake.Instance.KeyAd)
        {
            // OnClickOK is passed as the ad callback, so the reward comes from the ad flow;
            // without the ad key it is granted immediately.
            AdControl.Instance.ShowRwAd("gift_video", OnClickOK);
        }
        else
        {
            OnClickOK();
        }
    }

    public void OnClickOK()
    {
        Hide();
        // The award type is a static field, written before the award page is pushed.
        GetAwardPage.typeAward = GetAwardPage.AwardType.Gold24H;
        SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.GETAWARD_PAGE);
        //埋点
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.RecordEvent("gift_get", "" + GameData.Dynamic.Level);
            GameData.Dynamic.UM.data.gift_get++;
            GameData.Dynamic.UM.SaveUM();
        }
    }
    //天降红包
    private void ShowHB()
    {
        UpdateUI();
        GetMoneyPage.typeQuit = UIPanelType.START_PAGE;
        UIManager.Instance.PushPanel(UIPanelType.GETMONEY_PAGE);
    }
    public void UpdateUI()
    {
        float hb = (float)GameData.Dynamic.RandomHB();
        // Amounts below 0.01 are raised to 0.01, so a roll of 0.003 pays 0.01.
        if (hb < 0.01f)
            hb = 0.01f;
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btnSuper.gameObject.SetActive(false);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btn2Play.gameObject.SetActive(false);
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).
                    GetComponent<GetMoneyPage>().btnGetCash.gameObject.SetActive(false);
        GetMoneyPage.hbNum = hb;
        GameData.Dynamic.HB += hb;
        SingleMonoBehaviour<UIManager>.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().SetText("天降红包");
    }
    void Update()
    {
    }
}
