/*
 * Keeps a Text label in step with the playing level through a UniRx subscription. The label shows
 * how many levels remain before a 0.3 withdrawal, or, past that, either the withdrawal offer or
 * the levels left to the next bonus car.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class RedPageInfoText : MonoBehaviour
{
    private Text mText;
    // Start is called before the first frame update
    void Start()
    {
        mText = GetComponent<Text>();

        GameShare_Data.Instance.PlayingLevel.Subscribe(
            value =>
            {
                string tempText = null;
                if (value <= 11)
                {
                    // Levels left until 11; level 8 gives 3, and level 11 gives 0 for the
                    // immediate message.
                    int chazhi = 11 - value;
                    if(chazhi == 0)
                    {
                        tempText = "可立即提现0.3元!";
                    }
                    else
                    {
                        tempText = string.Format("再通过{0}关即可提现{1}元", chazhi, 0.3f);
                    }
                }
                else
                {
                    // Past level 11, the immediate message shows until the withdrawal history
                    // holds a 0.3 entry.
                    if (!GameWithdrawHistory.Instance.IsContainsHistory(0.3f))
                    {
                        tempText = "可立即提现0.3元!";
                    }
                    else
                    {
                        // The count is read from NextGetShareBonusDisLevel2 only when the playing
                        // level changes.
                        tempText = string.Format("再通过{0}关即可获得分红跑车！", GameShare_Data.Instance.NextGetShareBonusDisLevel2.Value);
                    }
                }
                mText.text = tempText;
            }
        );
    }
}
