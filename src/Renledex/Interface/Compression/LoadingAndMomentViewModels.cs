/*
 * Two one-way WPF value converters. The first turns a one-letter tag into a case name, and the
 * second scales a numeric size by a ScaleTransform's vertical factor. Both ConvertBack methods
 * throw NotSupportedException, so bindings that use them must not write back.
 */
using System.Windows.Data;
using Renledex.Interface.Compression;
using System;
using DevExpress.Xpf.Bars;
using Renledex.Core;
using System.Windows;
using Renledex.Core.Material;
using System.Windows.Media;
using Renledex.Core.Members;
using System.Windows.Controls;

namespace Renledex.Interface.Compression {
    /// <summary>
    /// Maps "S", "V" and "M" to "Stress", "Shear" and "Moment", and maps any other tag to an empty
    /// string.
    /// </summary>
    public class LabelToCaseConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            string tag = value.ToString();
            switch (tag) {
                case "S":
                    return "Stress";
                case "V":
                    return "Shear";
                case "M":
                    return "Moment";
                default:
                    return string.Empty;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
    public class cvsSizeConverter : IMultiValueConverter {
        #region IMultiValueConverter Members

        /// <summary>
        /// Needs at least two values. The first is parsed as a number, and a ScaleTransform in the
        /// second slot multiplies it by ScaleY; for example, 200 with ScaleY 0.5 gives 100.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            double result = 0;
            // Too few values, or a null first value, yields 0 rather than an error.
            if (values.GetLength(0) <= 1 || values[0] == null)
                return result;

            result = double.Parse(values[0].ToString());
            if (values[1] != null) {
                ScaleTransform c = values[1] as ScaleTransform;
                if (c != null)
                    result *= c.ScaleY;
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }

        #endregion
    }
}
