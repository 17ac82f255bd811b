/*
 * Turns a bound value into a negated, scaled position plus an optional offset, and only converts
 * one way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Renledex.Graphics.Graphs
{
    public class convRelativePosition : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<object> lc = parameter as List<object>;
            object o2 = lc[0];
            double mult1 = (double)lc[1];
            double mult2 = (double)lc[2];
            // The parameter must be a List<object> whose items 1 and 2, and 3 if present, are
            // boxed doubles; a boxed int throws on unboxing. For example, value 10 with items 2, 4
            // and 5 gives -10 × 2 + 5 = -15.
            double mult = mult2 / mult1;

            double add = 0;
            if (lc.Count > 3)
                add = (double)lc[3];
            if (lc.Count == 5)
                add = (double)lc[3];

            // A zero-by-zero ratio gives NaN and is reset here, so the result is just the offset.
            // A nonzero item 2 over a zero item 1 stays infinite.
            if (double.IsNaN(mult))
                mult = 0;
            return -(double)value * mult + add;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
