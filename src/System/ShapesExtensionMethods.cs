/*
 * Returns a WPF Line's straight-line length from its endpoints, so a line from (0,0) to (3,4)
 * gives 5.
 */
using System.Windows.Shapes;
using System;
using System.Windows;

namespace System
{
    public static class ShapesExtensionMethods
    {
        public static double Length(this Line self)
        {
            return Math.Sqrt((self.X1 - self.X2) * (self.X1 - self.X2) + (self.Y1 - self.Y2) * (self.Y1 - self.Y2));
        }
    }
}
