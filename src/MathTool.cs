using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 工具类函数
/// </summary>
public static class MathTool
{
    /// <summary>
    /// 时分秒
    /// </summary>
    /// <param name="sec"></param>
    /// <returns></returns>
    public static string GetStringTime(float sec) {
        // Splits seconds into hours, minutes and seconds, dropping fractions: 3725.9 gives
        // 01:02:05. Hours can exceed two digits.
        int h = (int)(sec / 3600);
        int m = (int)((sec - h * 3600) / 60);
        int s = (int)(sec % 60);
        return h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");
    }

    /// <summary>
    /// 单纯的float转换 C# float是float
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static float ToFEfloat(string s) {
        // Only an uppercase "E+" takes this branch. "1.5E+12" becomes 1.5 × 10^12. Table strings
        // use a dot as the decimal separator whatever the device's culture.
        if (s.Contains("E+"))
        {
            string[] sz = Regex.Split(s, "E\\+", RegexOptions.IgnoreCase);
            float x = float.Parse(sz[0], CultureInfo.InvariantCulture);
            float y = float.Parse(sz[1], CultureInfo.InvariantCulture);
            float z = Mathf.Pow(10, y);
            float timeTemp = x * z;
            return timeTemp;
        }
        else
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// 科学计数法
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string ToTechnologyLawString(long num) {
        // The exponent starts at 10 and rises while the mantissa is above 10. 1.2e12 gives 120,
        // then "1.2E+12". Small values keep exponent 10 with a mantissa below 1.
        float k = num / Mathf.Pow(10, 10);
        int c = 10;
        while (k > 10) {
            k /= 10.0f;
            c++;
        }

        return k + "E+" + c;
    }

    /// <summary>
    /// 放置游戏 字母换算
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string ToFEString(float num) {
        // Each band ends at 10^n - 1 and divides by 10^(n-3) to one decimal, so 1500 shows "1.5k"
        // and 2,500,000 shows "2.5M".
        if (num <= Mathf.Pow(10, 3) - 1) {
            return num.ToString("N0");
        }
        else if (num <= Mathf.Pow(10, 6) - 1) {
            return string.Format("{0:N1}k", num/ Mathf.Pow(10, 3));
        }
        else if (num <= Mathf.Pow(10, 9) - 1) {
            return string.Format("{0:N1}M", num / Mathf.Pow(10, 6));
        }
        else if (num <= Mathf.Pow(10, 12) - 1) {
            return string.Format("{0:N1}B", num / Mathf.Pow(10, 9));
        }
        else if (num <= Mathf.Pow(10, 15) - 1) {
            return string.Format("{0:N1}T", num / Mathf.Pow(10, 12));
        }
        else if (num <= Mathf.Pow(10, 18) - 1) {
            return string.Format("{0:N1}aa", num / Mathf.Pow(10, 15));
        }
        else if (num <= Mathf.Pow(10, 21) - 1) {
            return string.Format("{0:N1}ab", num / Mathf.Pow(10, 18));
        }
        else if (num <= Mathf.Pow(10, 24) - 1) {
            return string.Format("{0:N1}ac", num / Mathf.Pow(10, 21));
        }
        else if (num <= Mathf.Pow(10, 27) - 1) {
            return string.Format("{0:N1}ad", num / Mathf.Pow(10, 24));
        }
        else if (num <= Mathf.Pow(10, 30) - 1) {
            return string.Format("{0:N1}ae", num / Mathf.Pow(10, 27));
        }
        else if (num <= Mathf.Pow(10, 33) - 1) {
            return string.Format("{0:N1}af", num / Mathf.Pow(10, 30));
        }
        else if (num <= Mathf.Pow(10, 36) - 1) {
            return string.Format("{0:N1}ag", num / Mathf.Pow(10, 33));
        }
        else if (num <= Mathf.Pow(10, 39) - 1) {
            return string.Format("{0:N1}ah", num / Mathf.Pow(10, 36));
        }
        else if (num <= Mathf.Pow(10, 42) - 1) {
            return string.Format("{0:N1}ai", num / Mathf.Pow(10, 39));
        }
        else if (num <= Mathf.Pow(10, 45) - 1) {
            return string.Format("{0:N1}aj", num / Mathf.Pow(10, 42));
        }
        else if (num <= Mathf.Pow(10, 48) - 1) {
            return string.Format("{0:N1}ak", num / Mathf.Pow(10, 45));
        }
        else {
            // Values from 10^48 up print in full with group separators.
            return num.ToString("N0");
        }
    }

    /// <summary>
    /// 放置游戏 字母换算（BigInteger），与 float 版同样分段：1500 显示 "1.5k"
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string ToFEString(BigInteger num) {
        string[] units = { "k", "M", "B", "T", "aa", "ab", "ac", "ad", "ae", "af", "ag", "ah", "ai", "aj", "ak" };
        if (num < BigInteger.Pow(10, 3)) {
            return num.ToString("N0");
        }
        for (int i = 0; i < units.Length; i++) {
            // Band i ends at 10^(3i+6) - 1 and divides by 10^(3i+3).
            if (num < BigInteger.Pow(10, 3 * i + 6)) {
                return string.Format("{0:N1}" + units[i], (double)num / System.Math.Pow(10, 3 * i + 3));
            }
        }
        return num.ToString("N0");
    }

    /// <summary>
    /// 根据概率返回概率list的索引
    /// </summary>
    /// <param name="pros">概率值 16 33 33 16</param>
    /// <returns></returns>
    public static int GetRandomNumByPros1(List<float> pros) {
        int index = 0;
        // pros should sum to 1. With 0.16, 0.33, 0.33, 0.16 and r = 0.4, the walk gives 0.24 <
        // 0.33, so index 1. If r outlasts the list, index 0 is returned.
        float r = UnityEngine.Random.Range(0f, 1);
        for (int i = 0; i < pros.Count; i++) {
            if (r < pros[i]) {
                index = i;
                break;
            }

            r -= pros[i];
        }

        return index;
    }
    
    /// <summary>
    /// 根据概率返回概率list的索引
    /// </summary>
    /// <param name="pros">概率值 0 33 33 34</param>
    /// <returns></returns>
    public static int GetRandomNumByPros100(List<int> pros) {
        int index = 0;
        // The int overload makes r a whole number from 0 to 99, so weights should sum to 100. With
        // 0, 33, 33, 34 and r = 50, index 2 is picked. A zero weight is never chosen.
        float r = UnityEngine.Random.Range(0, 100);
        for (int i = 0; i < pros.Count; i++) {
            if (r < pros[i]) {
                index = i;
                break;
            }

            r -= pros[i];
        }

        return index;
    }

    /// <summary>
    /// 获取min-max不重复的随机数
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <param name="num"></param>
    /// <returns></returns>
    public static List<int> GetRandomNums(int min, int max, int num) {
        List<int> list = new List<int>();
        // Draws num distinct values from [min, max), with max excluded. Returns an empty list when
        // the range holds fewer than num values.
        if (max - min < num)
        {
            return list;
        }

        for (int i = min; i < max; i++) {
            list.Add(i);
        }

        List<int> result = new List<int>();
        while (num > 0)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            result.Add(list[index]);
            list.Remove(list[index]);
            num--;
        }

        return result;
    }

    /// <summary>
    /// 根据权重从权重列表中找出count个num
    /// </summary>
    /// <param name="weight"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public static List<int> GetRandomListByWeight(List<int> weight,int count) {
        // Returns weight itself for null input or a count of zero or less. Indices refer to the
        // caller's order.
        if (weight == null || count <= 0)
            return weight;
        int sum = 0;
        foreach (int w in weight) {
            sum += w;
        }

        List<int> result = new List<int>();
        for (int i = 0; i < count; i++) {
            // The int Range excludes sum, so random runs 0..sum - 1. With weights 1 and 3, value
            // 0 picks index 0 and 1–3 pick index 1; a zero weight is never picked.
            int random = UnityEngine.Random.Range(0, sum);
            for (int j = 0; j < weight.Count; j++) {
                if (random < weight[j])
                {
                    result.Add(j);
                    break;
                }

                random -= weight[j];
            }
        }

        return result;
    }
}
