/*
 * Growable list of ints: Add appends and returns the new element's index, the indexer reads by
 * position, and ToArray returns a copy trimmed to Count.
 */
using System;
using System.Runtime.Versioning;

internal class IntList {

    private int[] entry; //array that gives ints mapping to values, size doubles when too small, saves ints.

    private int elements;

    public int Count {
        get { return elements; }
    }

    public int this[int index] {
        get { return entry[index]; }
    }

    public IntList() {
        entry = new int[16];
    }

    /// <summary>
    /// When the array is full it doubles, 16 to 32 to 64, after copying the existing values.
    /// </summary>
    public int Add(int a) {
        if(elements == entry.Length) {
            int[] i = new int[elements * 2];
            Array.Copy(entry, 0, i, 0, elements);
            entry = i;
        }
        entry[elements] = a;
        return elements++;
    }

    public int[] ToArray() {
        int[] a = new int[elements];
        Array.Copy(entry, 0, a, 0, elements);
        return a;
    }
}
