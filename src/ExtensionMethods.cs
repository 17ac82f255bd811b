/*
 * Small helpers for lists, dictionaries and two-dimensional arrays: adding without duplicates,
 * null-or-empty checks, key listing, row extremes and removing from either end of a list. Each
 * works only on the collection it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.Serialization.Formatters.Binary;


using System.Windows;
using System.ArrayExtensions;
using Renledex.Analysis.SAC2;


/// <summary>
/// https://stackoverflow.com/questions/17462579/extension-methods-for-listt
/// </summary>
public static class ListExtensions
{
    /// <summary>
    /// Uses List.Contains, so duplicates are judged by the element type's default equality. On a
    /// duplicate it returns false and leaves the list unchanged.
    /// </summary>
    public static bool AddUnique<T>(this List<T> list, T addition)
    {
        if (list.Contains(addition))
            return false;
        list.Add(addition);
        return true;
    }
    public static bool IsNullOrEmpty<T>(this List<T> list)
    {
        return list == null || list.Count == 0;
    }
    /// <summary>
    /// Each key is followed by a newline, so the result ends with one. An empty dictionary gives an
    /// empty string.
    /// </summary>
    public static string Label<Q, T>(this Dictionary<Q, T> Dict)
    {
        string List = "";
        foreach (Q Key in Dict.Keys)
        {
            List += Key.ToString() + "\n";
        }
        return List;
    }
    /// <summary>
    /// Starts from column 0 of row i. If the row index is outside the array or there are no
    /// columns, the first read throws.
    /// </summary>
    public static T Max<T>(this T[,] collection, int i) where T : IComparable
    {
        var max = collection[i, 0];
        for (int j = 1; j < collection.GetLength(1); j++)
            if (max.CompareTo(collection[i, j]) < 0)
                max = collection[i, j];
        return max;
    }
    public static T Min<T>(this T[,] collection, int i) where T : IComparable
    {
        var min = collection[i, 0];
        for (int j = 1; j < collection.GetLength(1); j++)
            if (min.CompareTo(collection[i, j]) > 0)
                min = collection[i, j];
        return min;
    }
    /// <summary>
    /// An empty list throws on the index read. Removing at 0 shifts every remaining element down.
    /// </summary>
    public static T PopFirst<T>(this List<T> list)
    {
        var pop = list[0];
        list.RemoveAt(0);
        return pop;
    }
    public static T PopLast<T>(this List<T> list)
    {
        var index = list.Count - 1;
        var pop = list[index];
        list.RemoveAt(index);
        return pop;
    }
}

/// <summary>
/// These start from infinity, so a row with no columns returns negative or positive infinity
/// instead of throwing. NaN entries never win a comparison.
/// </summary>
public static class MathExtensions
{

    public static double MaxRow(this double[,] Arr, int row)
    {
        // Initialize maximum element
        double max = double.NegativeInfinity;

        // Traverse array elements 
        // and compare
        // every element with current max
        for (int j = 0; j < Arr.GetLength(1); j++)
            if (Arr[row, j] > max)
                max = Arr[row, j];
        return max;
    }

    public static double MinRow(this double[,] Arr, int row)
    {
        // Initialize minimum element
        double min = double.PositiveInfinity;

        // Traverse array elements 
        // and compare
        // every element with current min
        for (int j = 0; j < Arr.GetLength(1); j++)
            if (Arr[row, j] < min)
                min = Arr[row, j];
        return min;
    }

}
