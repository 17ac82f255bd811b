/*
 * Formats a length as feet and inches text and parses such text back, with the converter parameter
 * giving the Length unit in which the bound value is stored. Convert goes through inches using the
 * Convert extension and splits off whole feet. ConvertBack strips a leading minus, reads feet
 * before the apostrophe and inches up to the double quote, then converts the inches back to the
 * stored unit.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Renledex.Utilities.Enums;

namespace Renledex.Utilities.BindingConverters
{
    public class InFeetConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is read through its string form, so any value whose ToString parses as a
            // double works; parsing uses the current culture.
            var originalDouble = double.Parse(value.ToString());
            var negative = originalDouble < 0;

            // The sign is set aside so that Floor works on a non-negative number and the minus can
            // go in front of the whole string.
            var absDouble = originalDouble.Abs();

            var baseLength = ((Length) parameter);
            var inches = absDouble.Convert(baseLength, Length.IN);

            // For example, 63.5 inches gives floor(63.5/12) = 5 feet, leaving 3.5 inches, shown as
            // 5'-3.5".
            var feet = System.Math.Floor(inches/12);
            inches = inches - feet*12;

            string displayString = string.Empty;

            // Under a foot only inches are shown, for example 0.5".
            if (feet > 0)
            {
                displayString += feet.ToString();
                displayString += "'-";
            }

            // The format keeps at least one decimal and up to five, so 3 shows as 3.0.
            displayString += inches.ToString("0.0####");
            displayString += "\"";

            if (negative)
                displayString = "-" + displayString;

            return displayString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var displayString = value.ToString();

            int dashPosition = 0;
            var feet = 0.0;
            var inches = 0.0;

            var multiplier = 1.0;

            if (displayString.StartsWith("-"))
            {
                multiplier = -1;
                displayString = displayString.Substring(1);
            }

            // A remaining dash, such as the separator between feet and inches, becomes a space,
            // which double.TryParse accepts as surrounding whitespace.
            displayString = displayString.Replace('-', ' ');

            // This is -1 with no apostrophe, so the inches substring below then starts at index 0.
            dashPosition = displayString.IndexOf('\'');

            if (dashPosition > -1)
            {
                if (!double.TryParse(displayString.Substring(0, dashPosition), out feet))
                    feet = 0;
            }

            // Text with no unit mark is read as inches, so 7 becomes 7"; text ending in an
            // apostrophe is feet only, finds no quote, and leaves inches at 0.
            if (!displayString.EndsWith("'"))
            {
                if (!displayString.EndsWith("\""))
                    displayString += "\"";
            }

            var inchesPosition = displayString.IndexOf('"');

            if (inchesPosition > -1)
            {
                if (!double.TryParse(displayString.Substring(dashPosition + 1, inchesPosition - dashPosition - 1), out inches))
                    inches = 0.0;
            }

            // For example, -5'-3.5" becomes 5' 3.5" after the sign is stripped, giving 5 feet and
            // 3.5 inches, or 63.5 inches, and the result is negated after unit conversion.
            var inFeet = feet*12.0 + inches;

            var convert = (Length) parameter;

            return multiplier*inFeet.Convert(Length.IN, convert);
        }
    }
}
