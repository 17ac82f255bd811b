/*
 * Provides WPF ValidationRules that check text against a double range. DoubleRangeValidation
 * parses the value and compares it with Min and Max, using strict comparisons when IsOpen is set.
 * It builds its error text from MinStr and MaxStr, so an infinite bound is left out of the
 * message. FeetInchValidation first checks a feet-and-inch pattern, converts the text through
 * InFeetConverter, and then passes the resulting double to the base range check.
 */
using Renledex.Utilities.BindingConverters;
using Renledex.Utilities.Enums;
using System;
using System.Windows.Controls;

namespace Renledex.Utilities.RangeValidation
{
    public class DoubleRangeValidation : ValidationRule
    {
        /// <summary>
        /// Infinite defaults mean "no bound". The messages and the ∞ display test for these exact
        /// values.
        /// </summary>
        double _min = Double.NegativeInfinity;
        double _max = Double.PositiveInfinity;

        /// <summary>
        /// When true, Min and Max are excluded (strict &lt; and &gt;). When false, both are
        /// included.
        /// </summary>
        private bool isOpen = false;

        public DoubleRangeValidation()
        {
        }

        public double Min
        {
            get { return _min; }
            set { _min = value; }
        }

        public double Max
        {
            get { return _max; }
            set { _max = value; }
        }

        public bool IsOpen
        {
            get { return isOpen; }
            set { isOpen = value; }
        }

        public string MinStr
        {
            // Formats with the current culture. Only the infinite default is replaced by a symbol.
            get { return Min == double.NegativeInfinity ? "-∞" : Min.ToString(); }
        }

        public string MaxStr
        {
            get { return Max == double.PositiveInfinity ? "∞" : Max.ToString(); }
        }

        public override ValidationResult Validate(object value,
                System.Globalization.CultureInfo cultureInfo)
        {
            // Empty text skips parsing, so number stays Min. A closed range then accepts the empty
            // input, and an open range rejects it because Min <= Min.
            double number = _min; ;
            try
            {
                // This is inside the try, so a null value's failure here is caught and answered
                // with a range message, like bad text.
                if (value.ToString().Length > 0)
                {
                    // Double.Parse without a provider uses the current culture, not the
                    // cultureInfo argument.
                    number = Double.Parse(value.ToString());
                }
            }
            catch
            {
                // The message depends on which bounds are finite. For example, Min=0, Max=10,
                // closed, input "abc" gives "Please enter a number that is ≥ 0 and ≤ 10".
                if (Min == Double.NegativeInfinity && Max == Double.PositiveInfinity) { return new ValidationResult(false, "Please enter a number"); }
                if (Min == Double.NegativeInfinity) { if (IsOpen) { return new ValidationResult(false, "Please enter a number that is < " + MaxStr); } return new ValidationResult(false, "Please enter a number that is ≤ " + MaxStr); }
                if (Max == Double.PositiveInfinity) { if (IsOpen) { return new ValidationResult(false, "Please enter a number that is > " + MinStr); } return new ValidationResult(false, "Please enter a number that is ≥ " + MinStr); }
                if (IsOpen) { return new ValidationResult(false, "Please enter a number that is > " + MinStr + " and < " + MaxStr); } return new ValidationResult(false, "Please enter a number that is ≥ " + MinStr + " and ≤ " + MaxStr);

            }

            if (IsOpen)
            {
                // For an open range, both endpoints fail. With Min=0 and Max=10, the input "0" is
                // rejected and "0.1" passes.
                if (number <= Min || number >= Max)
                {
                    if (Max == Double.PositiveInfinity && Min == Double.NegativeInfinity) { return new ValidationResult(false, "Please enter a number"); }
                    if (Min == Double.NegativeInfinity) { if (IsOpen) { return new ValidationResult(false, "Please enter a number that is < " + MaxStr); } return new ValidationResult(false, "Please enter a number that is ≤ " + MaxStr); }
                    if (Max == Double.PositiveInfinity) { if (IsOpen) { return new ValidationResult(false, "Please enter a number that is > " + MinStr); } return new ValidationResult(false, "Please enter a number that is ≥ " + MinStr); }
                    if (IsOpen) { return new ValidationResult(false, "Please enter a number that is > " + MinStr + " and < " + MaxStr); } return new ValidationResult(false, "Please enter a number that is ≥ " + MinStr + " and ≤ " + MaxStr);
                }
                else
                {
                    return new ValidationResult(true, null);
                }
            }
            else
            {
                // For a closed range, the endpoints pass. With the default infinite bounds, every
                // parsed number is accepted.
                if (number < Min || number > Max)
                {
                    if (Max == Double.PositiveInfinity && Min == Double.NegativeInfinity) { return new ValidationResult(false, "Please enter a number"); }
                    if (Min == Double.NegativeInfinity) { if (IsOpen) { return new ValidationResult(false, "Please enter a number that is < " + MaxStr); } return new ValidationResult(false, "Please enter a number that is ≤ " + MaxStr); }
                    if (Max == Double.PositiveInfinity) { if (IsOpen) { return new ValidationResult(false, "Please enter a number that is > " + MinStr); } return new ValidationResult(false, "Please enter a number that is ≥ " + MinStr); }
                    if (IsOpen) { return new ValidationResult(false, "Please enter a number that is > " + MinStr + " and < " + MaxStr); } return new ValidationResult(false, "Please enter a number that is ≥ " + MinStr + " and ≤ " + MaxStr);
                }
                else
                {
                    return new ValidationResult(true, null);
                }
            }



        }
    }

    /// <summary>
    /// Range-checks a length typed in feet and inch notation, using the inherited Min, Max and
    /// IsOpen.
    /// </summary>
    public class FeetInchValidation : DoubleRangeValidation
    {
        public override ValidationResult Validate(object value,
                System.Globalization.CultureInfo cultureInfo)
        {

            var input = value.ToString();

            ValidationResult result = null;

            // Empty text is rejected here with the format message, instead of falling through to
            // the base rule, which would accept it.
            if (input == null || input == string.Empty) { result = new ValidationResult(false, "Must be in the format of 0'0\", 0', or 0\""); return result; }
            // Matches an optional feet part (an optional minus sign, digits with an optional
            // decimal point, and '), then a space or optional hyphen, then an optional inch number
            // with an optional ". Examples are 5'6", 5' and 6".
            var regexFeetInch = new System.Text.RegularExpressions.Regex(@"^((-?)(\d{0,}[.]?\d{0,})([']))?(\s|-?)((\d{0,}[.]?\d{0,})([""]?))?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var matchFeetInch = regexFeetInch.IsMatch(input.Trim());

            if (matchFeetInch == true)
            {
                double inches = 0;
                var converter = new InFeetConverter();
                // Length.IN is passed as the converter parameter. The returned double, not the raw
                // text, is what Min and Max apply to.
                inches = (double)converter.ConvertBack(input.Trim(), typeof(double), Length.IN, cultureInfo);

                // The base rule calls ToString on this double and parses it again with the current
                // culture.
                result = base.Validate(inches, cultureInfo);


                return result;

            }
            else
            {
                result = new ValidationResult(false, "Must be in the format of 0'0\", 0', or 0\"");

                return result;
            }
        }
    }
}
