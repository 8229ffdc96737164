/*
 * Static lookups into the share-bonus table, whose rows start at level 1: completeLv 5 reads row
 * 4.
 */
using UnityEngine;

public class ShareBonusSystemShowMgr
{
    //判断在第几关时满足超跑显示
    public static bool IsShowReward_level(int completeLv)
    {
         return GameData.Static.tabShareBonusSystem.data[completeLv-1].Level == 1;
     
    }

    public static bool IsShowReward_Merge(int carlv)
    {
        return GameData.Static.tabShareBonusSystem.data[carlv-1].MergeCarLV == 1;
    }
}
