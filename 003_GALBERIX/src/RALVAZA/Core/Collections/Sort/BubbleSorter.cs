/*
 * Sorts a list in place, in ascending order under a caller-given comparison, using a bubble sort
 * that stops early once a pass makes no swap.
 */
using System;
using System.Collections.Generic;

namespace RALVAZA.Core.Collections.Sort
{
    /// <summary>
    /// 冒泡排序(稳定排序：比较相等的元素保持原有先后)
    /// </summary>
    public class BubbleSorter
    {
        public static void Sort<T>(List<T> list, Comparison<T> comparison)
        {
            // After each pass the largest remaining element has moved to index i, so the next pass
            // stops one slot earlier; a list with 0 or 1 items never enters the loop.
            for (int i = list.Count - 1; i > 0; i--)
            {
                bool swapped = false;
                for (int j = 0; j < i; j++)
                {
                    // Swapping only when the result is strictly greater than zero is what keeps
                    // equal elements in their original order.
                    if (comparison(list[j], list[j + 1]) > 0)
                    {
                        T temp = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = temp;
                        swapped = true;
                    }
                }
                // A pass with no swap means everything up to i is already ordered; for [1,2,3] the
                // sort ends after one pass of two comparisons.
                if (!swapped) break;
            }
        }
    }
}
