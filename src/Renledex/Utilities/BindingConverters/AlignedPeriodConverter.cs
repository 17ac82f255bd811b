/*
 * Computes a left margin from a TextBlock's first Run so that the end of the run's first period
 * sits at half the run's measured width.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using Renledex.Graphics.Dimension;

namespace Renledex.Utilities.BindingConverters
{
    public class AlignedPeriodConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var textBox = value as TextBlock;
            // A missing TextBlock, an empty Inlines collection or a first inline that is not a Run
            // all yield null.
            if (textBox == null || textBox.Inlines.Count <= 0)
                return null;

            var run = textBox.Inlines.FirstInline as Run;
            if (run == null)
                return null;

            var textWidth = Dimension.MeasureString(run.Text, run.FontSize, run.FontFamily, run.FontStyle,
                run.FontWeight, run.FontStretch);
            var tabWidth = textWidth.Width;
            var wholeNumWidth =
                Dimension.MeasureString(run.Text.Split('.')[0] + ".", run.FontSize, run.FontFamily,
                        run.FontStyle, run.FontWeight, run.FontStretch);
            // Example: full width 60 and width through the period 20 give a margin of 10, so the
            // period ends at 30. With no period, the appended '.' makes the margin negative.
            return new Thickness(tabWidth/2 - wholeNumWidth.Width, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
