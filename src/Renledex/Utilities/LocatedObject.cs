/*
 * Holds a value of any type together with two double coordinates, X and Y.
 */
using System;

namespace Renledex.Utilities
{
    public class LocatedObject<T>
    {
        public T Object;
        public double X;
        public double Y;
    }
}
