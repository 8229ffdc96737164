/*
 * Loads the saved event list once and caches it in the static field, then appends each "id|para"
 * entry and rewrites the whole list on every call.
 */
using System.Collections.Generic;
using BayatGames.SaveGamePro;

namespace GameUtilitySpace
{
    /// <summary>
    /// 友盟埋点的本地记录：每个事件按发生顺序以 "id|para" 存进存档的 UMCheck 列表
    /// </summary>
    public static class UMCheck
    {
        public static string STR_UM_CHECK = "UMCheck";

        private static List<string> records;

        public static void SaveUmeng(string id, string para)
        {
            if (records == null)
            {
                records = SaveGame.Load(STR_UM_CHECK, new List<string>());
            }
            records.Add(id + "|" + para);
            SaveGame.Save(STR_UM_CHECK, records);
        }
    }
}
