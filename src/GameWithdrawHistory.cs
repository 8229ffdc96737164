/*
 * Keeps the amounts already withdrawn and answers whether a given amount is among them. The
 * history is loaded once from SaveGame under DataKey, when the lazy singleton is first used.
 */
using System.Collections.Generic;
using BayatGames.SaveGamePro;

/// <summary>
/// 提现记录 (已提现的金额, 存档)
/// </summary>
public class GameWithdrawHistory
{
    private static GameWithdrawHistory mInstance;

    public static GameWithdrawHistory Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GameWithdrawHistory();
            }
            return mInstance;
        }
    }

    private string DataKey = "GAME_WITHDRAW_HISTORY";

    private List<float> mList_History;

    public GameWithdrawHistory()
    {
        mList_History = SaveGame.Load<List<float>>(DataKey);
        // A null load result is treated as an empty history.
        if (mList_History == null)
        {
            mList_History = new List<float>();
        }
    }

    //是否提现过该金额
    public bool IsContainsHistory(float amount)
    {
        for (int i = 0; i < mList_History.Count; i++)
        {
            // 按分比较 避免浮点误差
            if ((int)System.Math.Round(mList_History[i] * 100) == (int)System.Math.Round(amount * 100))
            {
                return true;
            }
        }
        return false;
    }
}
