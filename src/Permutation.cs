/*
 * Lists every ordering of a list by swapping items in place and recursing, undoing each swap after
 * the recursive call returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public static class Permutation
{
    /// <summary>
    /// Sorts the caller's list in place, so T must be comparable, and returns n! copies; repeated
    /// values give repeated orderings. The order follows the swaps rather than lexicographic order:
    /// [1,2,3] gives 123, 132, 213, 231, 321, 312.
    /// </summary>
    public static List<List<T>> GetAllPermutation<T>(this List<T> list)
    {
        if (list == null)
        {
            return null;
        }

        // Lists of 0 or 1 items come back as a single entry holding the input list itself.
        if (list.Count < 2)
        {
            return new List<List<T>>{ list };
        }

        list.Sort();
        var resultList = new List<List<T>>();
        CalculatePermutation(list, 0, resultList);
        return resultList;
    }

    private static void CalculatePermutation<T>(this List<T> list, int startIndex, List<List<T>> resultList)
    {
        var count = list.Count;
        // At the last index the current arrangement is copied, because the list keeps changing as
        // swaps continue.
        if (startIndex == count - 1)
        {
            var temp = new List<T>();
            for (int index = 0; index < list.Count; index++)
            {
                temp.Add(list[index]);
            }
            resultList.Add(temp);
            return;
        }
        for (int index = startIndex; index < count; index++)
        {
            list.Swap(startIndex, index);
            list.CalculatePermutation(startIndex + 1, resultList);
            list.Swap(startIndex, index);
        }
    }

    public static void Swap<T>(this T list, int i, int j) where T : IList, new()
    {
        var temp = list[i];
        list[i] = list[j];
        list[j] = temp;
    }
}
