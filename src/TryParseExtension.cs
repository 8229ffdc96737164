/*
 * Parses integers where a failed parse should just give zero.
 */
namespace GameUtilitySpace
{
    public static class TryParseExtension
    {
        /// <summary>
        /// 转成整数，不是整数时返回 0
        /// </summary>
        public static int TryParseInt(string str)
        {
            int num;
            // int.TryParse sets num to 0 on failure, so null, "2.5" or out-of-range text all give
            // 0.
            int.TryParse(str, out num);
            return num;
        }
    }
}
