/*
 * Static helpers that sort integer or float lists in place: bubble sort ascending and descending,
 * plus selection, insertion and quick sort for ints. Most of them log the list through
 * ListToString, which joins the items and leaves a trailing comma. The bubble sorts return the
 * same list they were given.
 */
using System.Collections.Generic;
using UnityEngine;


public class Quick
{
    //冒泡算法QS 的升序算法
    //每次循环只确定一个最小值
    //size-i 当前最后一个变量的 下标为size-1-i
    /// <summary>
    /// Bubbles the sort.
    /// </summary>
    /// <returns>The sort.</returns>
    /// <param name="mList">M list.</param>
    public static List<int> BubbleSort(List<int> mList)
    {
        Debug.Log("排序前:" + ListToString(mList));
        // Each pass pushes the largest remaining value to the end, so the inner range shrinks by
        // one. For [3,1,2], the first pass swaps 3 with 1 and then 3 with 2, giving [1,2,3].
        for(int i = 0; i < mList.Count - 1; i++)
        {
            for(int j = 0; j < mList.Count - 1 - i; j++)
            {
                int mPre = mList[j];
                int mNext = mList[j + 1];
                if(mPre > mNext)
                {
                    mList[j + 1] = mPre;
                    mList[j] = mNext;
                }
            }
        }
        Debug.Log("排序后:" + ListToString(mList));
        return mList;
    }

	//冒泡算法QS 的 降序算法
	public static List<int> BubbleSort_Over(List<int> mList)
	{
		Debug.Log("排序前:" + ListToString(mList));
		for(int i = 0; i < mList.Count - 1; i++)
		{
			for(int j = 0; j < mList.Count - 1 - i; j++)
			{
				int mPre = mList[j];
				int mNext = mList[j + 1];
				// Swapping when the left value is smaller sinks the smallest value to the end,
				// which gives descending order.
				if(mPre < mNext)
				{
					mList[j + 1] = mPre;
					mList[j] = mNext;
				}
			}
		}
		Debug.Log("排序后:" + ListToString(mList));
		return mList;
	}

	public static List<float> BubbleSort(List<float> mList)
	{
		Debug.Log("排序前:" + ListToString(mList));
		for(int i = 0; i < mList.Count - 1; i++)
		{
			for(int j = 0; j < mList.Count - 1 - i; j++)
			{
				float mPre = mList[j];
				float mNext = mList[j + 1];
				if(mPre > mNext)
				{
					mList[j + 1] = mPre;
					mList[j] = mNext;
				}
			}
		}
		return mList;
	}



    /// <summary>
    ///     选择排序(升序序列)
    /// </summary>
    /// <param name="mList"></param>
    /// <returns></returns>
    public static void SelectSort(List<int> mList)
    {
        if(null == mList || mList.Count < 2) //假如为空或维度小于2
        {
            return;
        }
        Debug.Log(ListToString(mList));
        int n = mList.Count;
        for(int i = 0; i < n - 1; i++) //从第一个数到倒数第二个数进行排序
        {
            int min = i; //先认定当前数为最小数
            for(int j = i + 1; j < n; j++) //遍历它后面的数
            {
                if(mList[j] < mList[min])
                {
                    min = j;
                }
            }
            // When min is still i, the swap leaves the list unchanged.
            int temp = mList[i];
            mList[i] = mList[min];
            mList[min] = temp;
        }
        Debug.Log(ListToString(mList));
    }

    /// <summary>
    ///     直接插入排序(升序序列)
    /// </summary>
    /// <param name="mList"></param>
    /// <returns></returns>
    public static void InsertionSort(List<int> mList)
    {
        if(null == mList || mList.Count < 2) //假如为空或维度小于2
        {
            return;
        }
        Debug.Log(ListToString(mList));
        int n = mList.Count;
        for(int i = 1; i < n; i++)
        {
            // Walks the sorted prefix from i-1 down to 0 with no early stop, carrying the new item
            // left until it reaches its place.
            for(int j = i - 1; j >= 0; j--)
            {
                if(mList[j] > mList[j + 1])
                {
                    int temp = mList[j + 1];
                    mList[j + 1] = mList[j];
                    mList[j] = temp;
                }
            }
        }
        Debug.Log(ListToString(mList));
    }

    /// <summary>
    ///     快速排序（升序）
    /// </summary>
    /// <param name="mList">List.</param>
    public static void QuickSort(List<int> arr, int begin, int end)
    {
        // begin and end are inclusive, e.g. 0 and Count-1 for the whole list; a range of zero or
        // one item ends the recursion.
        if(begin >= end)
            return;
        int partitionIndex = QuickSort_Once(arr, begin, end);
        QuickSort(arr, begin, partitionIndex - 1);
        QuickSort(arr, partitionIndex + 1, end);
    }

    /// <summary>
    /// Hole-filling partition. The pivot's slot is the first hole, and each move fills a hole on
    /// one side while opening one on the other. The pivot fills the last hole where left meets
    /// right, with no larger values to its left and no smaller values to its right.
    /// </summary>
    private static int QuickSort_Once(List<int> arr, int begin, int end)
    {
        //基准
        int baseVal = arr[begin];
        //初始化下标
        int left = begin;
        int right = end;

        //用左右坐标推进，最后left与right重合，得出的位置恰好是基准值应该插入的位置
        while(left < right) {
            //从右往左寻找第一个小于基准值的元素
            while(arr[right] >= baseVal && left < right)
                right--;
            arr[left] = arr[right]; //左边的坐标取右方的较小元素
            //从左往右寻找第一个大于基准值的元素
            while(arr[left] <= baseVal && left < right)
                left++;
            arr[right] = arr[left];  //右边的坐标取左方的较大元素
        }

        //把基准值填入左右边界
        arr[left] = baseVal;

        return left;
    }


    static string ListToString(List<int> mList)
    {
        string msg = "";
        for(int i = 0; i < mList.Count; i++)
        {
            msg += mList[i] + ",";
        }

        return msg;
    }

    static string ListToString(List<float> mList)
    {
        string msg = "";
        for(int i = 0; i < mList.Count; i++)
        {
            msg += mList[i] + ",";
        }

        return msg;
    }


}
