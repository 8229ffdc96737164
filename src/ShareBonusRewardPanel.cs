/*
 * Popup that pays one share-bonus reward. It removes itself unless GetLastDayPlayerHaveBonus is
 * above 0 and IsCounldGetShareReward is true. It shows a random amount clamped to 0.01..1 and the
 * remaining gap to 100, then pays that amount once, or twice after a rewarded ad.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;

public class ShareBonusRewardPanel : MonoBehaviour
{
    public Button DoubleBtn;
    public Button OneBnt;

    public TextMeshProUGUI Text1;
    public TextMeshProUGUI Text2;
    // Start is called before the first frame update
    public void Start()
    {
        if (GameShareRedInfoSender.Instance.GetLastDayPlayerHaveBonus() > 0)
        {
            if (!GameShareRedInfoSender.Instance.IsCounldGetShareReward())
            {
                // Destroy takes effect at the end of the frame, so the rest of Start still runs.
                Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }

        // Example: 1.7 becomes 1 and 0.004 becomes 0.01. Both buttons pay from this same captured
        // amount.
        float rewardNumber = 
            Mathf.Clamp((float)GameData.Dynamic.RandomHB(),0.01f,1f);

        Text1.text = rewardNumber.ToString("f2") + "元";

        Text2.text = string.Format("还差{0}元即可领取100元!", (100f - GameData.Dynamic.HB).ToString("f2"));

        OneBnt.onClick.AddListener(() =>
        {
            ShareBonusSystemPanelMgr.Instance.HideShowingPanel();
            GameData.Dynamic.HB += rewardNumber;
            GameShareRedInfoSender.Instance.GetShareReward();
            Destroy(gameObject);
        });

        DoubleBtn.onClick.AddListener(() =>
        {

            AdControl.Instance.ShowRwAd("hby_video", () =>
            {
                ShareBonusSystemPanelMgr.Instance.HideShowingPanel();
                GameData.Dynamic.HB += rewardNumber*2;
                GameShareRedInfoSender.Instance.GetShareReward();
                Destroy(gameObject);
            });
        });
    }

    private void OnDestroy()
    {
        Debug.Log("被删除");
    }
}
