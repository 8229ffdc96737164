/*
 * Checks the game's helper code the way its callers use it, against values worked out by hand:
 * time and number formatting, weighted and distinct random picks, the turntable spin, points on a
 * line, the in-place sorts, text files under Resources/FileData, and the loading screen. Each test
 * builds what it needs, and the file and scene tests put back what they changed.
 */
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Xunit;

namespace Tests
{
    /// <summary>The helpers, called as their callers call them; expected values worked out from the code.</summary>
    public class HelperTests : Scene
    {
        [Fact]
        public void MathToolFormatsTimesNumbersAndPicks()
        {
            // 1800 s is 0 h 30 min 0 s. Each part is padded to two digits.
            Assert.Equal("00:30:00", MathTool.GetStringTime(1800f));   // BoxDoubleReward's countdown
            // 36061 = 10·3600 + 61, so 10 h 1 min 1 s.
            Assert.Equal("10:01:01", MathTool.GetStringTime(36061f));
            Assert.Equal(10f, MathTool.ToFEfloat("10"));                 // table strings
            Assert.Equal(2.928e16, MathTool.ToFEfloat("2.928E+16"), 1e10);
            Assert.Equal("6.4E+11", MathTool.ToTechnologyLawString(640000000000L));
            Assert.Equal("999", MathTool.ToFEString(999f));
            // Short numbers keep one decimal and a unit suffix: 1500 is 1.5 of k.
            Assert.Equal("1.5k", MathTool.ToFEString(1500f));
            Assert.Equal("2.5M", MathTool.ToFEString(2500000f));
            // 2.928e16 gives 29.28, shown as 29.3 of "aa". So "aa" stands for 1e15 here.
            Assert.Equal("29.3aa", MathTool.ToFEString(2.928e16f));
            Assert.Equal("999", MathTool.ToFEString(new BigInteger(999)));  // gold
            // 8888 is rounded to one decimal, 8.888 to 8.9k. Around 1.23e19 the suffix steps on to
            // "ab".
            Assert.Equal("8.9k", MathTool.ToFEString(new BigInteger(8888)));
            Assert.Equal("12.3ab", MathTool.ToFEString(BigInteger.Parse("12345678901234567890")));

            // Only index 1 has a nonzero chance, so it is the only possible pick.
            Assert.Equal(1, MathTool.GetRandomNumByPros1(new List<float> { 0f, 1f }));
            Assert.Equal(2, MathTool.GetRandomNumByPros100(new List<int> { 0, 0, 100, 0 }));
            // Three distinct values from [4, 7) can only be 4, 5 and 6, which the upper bound
            // excludes past. They are sorted because the order is random.
            var nums = MathTool.GetRandomNums(4, 7, 3);
            nums.Sort();
            Assert.Equal(new[] { 4, 5, 6 }, nums);
            // Asking for three distinct values from a range of two gives an empty list.
            Assert.Empty(MathTool.GetRandomNums(0, 2, 3));
            Assert.Equal(new[] { 0, 0 }, MathTool.GetRandomListByWeight(new List<int> { 3 }, 2));
            var weights = new List<int> { 5, 0 };
            Assert.All(MathTool.GetRandomListByWeight(weights, 100), i => Assert.Equal(0, i)); // indices in the caller's order
            // The weight list is still in the caller's order afterwards.
            Assert.Equal(new[] { 5, 0 }, weights);
            Assert.All(MathTool.GetRandomListByWeight(new List<int> { 0, 5 }, 100), i => Assert.Equal(1, i)); // a zero weight never
        }

        [Fact]
        public void TurntableSpinReturnsTheIconThatStopsAtTheTop()
        {
            // The wheel is 200×200 and has six Image icons as children. After each spin, the icon
            // highest on screen must be the one whose index StartTurn returned.
            var wheel = new GameObject("wheel").AddComponent<RectTransform>();
            wheel.sizeDelta = new UnityEngine.Vector2(200, 200);
            for (int i = 0; i < 6; i++) new GameObject("icon" + i).AddComponent<RectTransform>().gameObject.AddComponent<Image>().transform.SetParent(wheel);
            for (int spin = 0; spin < 20; spin++)
            {
                int index = wheel.StartTurn(0.3f, 0.1f, false, 0);
                EngineLoop.Run(0.2f);
                int top = 0;
                for (int i = 1; i < 6; i++)
                    if (wheel.GetChild(i).position.y > wheel.GetChild(top).position.y) top = i;
                // The y values are compared to two decimals, not the indices, because two icons
                // can share the top.
                Assert.Equal(wheel.GetChild(top).position.y, wheel.GetChild(index).position.y, 2); // two icons tie at 30 degrees
            }
        }

        [Fact]
        public void M_MathFindsPointsOnALine()
        {
            // The line runs through (0,10) and (10,30), with slope 2. At x=5, y = 10 + 2·5 = 20,
            // and y=20 gives back x=5.
            Assert.Equal(20f, M_Math.GetY(0, 10, 10, 30, 5));
            Assert.Equal(5f, M_Math.GetX(0, 10, 10, 30, 20));
            // The line runs through (2,8) and (6,0), with slope −2. At x=5, y = 8 − 2·3 = 2, and
            // y=2 gives x = 2 + 6/2 = 5.
            Assert.Equal(2f, M_Math.GetY(2, 8, 6, 0, 5));
            Assert.Equal(5f, M_Math.GetX(2, 8, 6, 0, 2));
        }

        [Fact]
        public void QuickSortsInPlace()
        {
            var list = new List<int> { 5, 3, 9, 1 };
            // BubbleSort sorts ascending in place and returns the same list instance.
            Assert.Same(list, Quick.BubbleSort(list));
            Assert.Equal(new[] { 1, 3, 5, 9 }, list);
            // BubbleSort_Over gives descending order.
            Assert.Equal(new[] { 9, 5, 3, 1 }, Quick.BubbleSort_Over(list));
            Assert.Equal(new[] { -1f, 0f, 2.5f }, Quick.BubbleSort(new List<float> { 2.5f, -1f, 0f }));
            // Duplicates are kept.
            list = new List<int> { 4, 2, 4, 1 };
            Quick.SelectSort(list);
            Assert.Equal(new[] { 1, 2, 4, 4 }, list);
            list = new List<int> { 3, 1, 2 };
            Quick.InsertionSort(list);
            Assert.Equal(new[] { 1, 2, 3 }, list);
            list = new List<int> { 6, 2, 8, 2, 7, 1 };
            // QuickSort takes inclusive bounds, so the last index is Count − 1.
            Quick.QuickSort(list, 0, list.Count - 1);
            Assert.Equal(new[] { 1, 2, 2, 6, 7, 8 }, list);
        }

        [Fact]
        public void ExcelToolWritesTextFilesUnderFileData()
        {
            string dir = Path.Combine(Application.dataPath, "Resources", "FileData");
            // The test remembers whether FileData already existed. The finally block then removes
            // the whole folder only if the test made it, and otherwise only its own files.
            bool made = !Directory.Exists(dir);
            Directory.CreateDirectory(Path.Combine(dir, "helpersTest"));
            try
            {
                ExcelTool.SaveAsLocalFile("helpersTest", "a,b");
                // A second save to the same name replaces the text instead of adding to it.
                ExcelTool.SaveAsLocalFile("helpersTest", "c");
                Assert.Equal("c", File.ReadAllText(Path.Combine(dir, "helpersTest.txt")));
                // The third argument puts the file in a subfolder of FileData.
                ExcelTool.SaveAsLocalFile("t", "d", "helpersTest");
                Assert.Equal("d", File.ReadAllText(Path.Combine(dir, "helpersTest", "t.txt")));

                string path = ExcelTool.GetFilePath("/Resources/FileData/helpersTest", "log");
                // GetFilePath takes a path relative to Application.dataPath. It leaves an empty
                // log.txt and returns its full path.
                Assert.Equal("", File.ReadAllText(Path.Combine(dir, "helpersTest", "log.txt")));
                ExcelTool.EditorFile(path, "x");
                // EditorFile appends by default, so "x" then "y" give "xy".
                ExcelTool.EditorFile(path, "y");
                Assert.Equal("xy", File.ReadAllText(path));
                // Passing true overwrites the file.
                ExcelTool.EditorFile(path, "z", true);
                Assert.Equal("z", File.ReadAllText(path));
            }
            finally
            {
                File.Delete(Path.Combine(dir, "helpersTest.txt"));
                Directory.Delete(made ? dir : Path.Combine(dir, "helpersTest"), true);
            }
        }

        [Fact]
        public void SceneLoadingFillsTheBarThenActivatesTheScene()
        {
            var loading = new GameObject("SceneLoading").AddComponent<SceneLoading>();
            loading.nameNextScene = "Game";
            Image bar = loading.imgProgress;
            TextMeshProUGUI text = loading.textLoading;

            // After 0.5 s the load has reached 0.9 but the bar shows only 20%. The main scene
            // stays active until the bar is full.
            EngineLoop.Run(0.5f);   // loaded to 0.9, held there for the 1 s wait
            Assert.Equal(0.2f, bar.fillAmount);
            Assert.Equal("20%", text.text);
            Assert.Equal(1f, loading.valLoad);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);

            EngineLoop.Run(0.8f);   // the bar's 0.5 s fill has begun
            Assert.InRange(bar.fillAmount, 0.21f, 0.99f);
            // The label is the fill truncated to a whole percent.
            Assert.Equal((int)(bar.fillAmount * 100) + "%", text.text);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);

            EngineLoop.Run(0.5f);   // full: 100%, activation allowed, the scene is loaded
            Assert.Equal(1f, bar.fillAmount);
            Assert.Equal("100%", text.text);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            // Loads Main again, the scene asserted active at the start.
            SceneManager.LoadScene("Main");
        }
    }
}
