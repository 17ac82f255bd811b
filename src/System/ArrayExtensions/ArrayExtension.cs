/*
 * Visits every element of an array of any rank by handing its index tuple to a callback. ForEach
 * builds an ArrayTraverse, which holds the current position and each dimension's last index. It
 * calls the action, then advances with Step until no position is left.
 */
using System;


using Renledex.Core.Foundations;
using devDept.Geometry;


namespace System.ArrayExtensions
{
    /// <summary>
    /// http://stackoverflow.com/questions/12497369/generic-n-dimensional-array-traversal-with-example-in-c-sharp
    /// </summary>
    public static class ArrayExtensions
    {
        public static void ForEach(this Array array, Action<Array, int[]> action)
        {
            if (array.LongLength == 0) return;
            ArrayTraverse walker = new ArrayTraverse(array);
            // The same Position array is passed on every call and changed in place, so a callback
            // must copy it to keep it.
            do action(array, walker.Position);
            while (walker.Step());
        }
    }

    internal class ArrayTraverse
    {
        public int[] Position;
        private int[] maxLengths;

        public ArrayTraverse(Array array)
        {
            maxLengths = new int[array.Rank];
            for (int i = 0; i < array.Rank; ++i)
            {
                maxLengths[i] = array.GetLength(i) - 1;
            }
            Position = new int[array.Rank];
        }

        /// <summary>
        /// Counts like an odometer, with dimension 0 fastest. For lengths 2 and 3, position [1,0]
        /// steps to [0,1].
        /// </summary>
        public bool Step()
        {
           
            for (int i = 0; i < Position.Length; ++i)
            {
                if (Position[i] < maxLengths[i])
                {
                    Position[i]++;
                    for (int j = 0; j < i; j++)
                    {
                        Position[j] = 0;
                    }
                    return true;
                }
            }           
            return false;
        }

       



    }
}
