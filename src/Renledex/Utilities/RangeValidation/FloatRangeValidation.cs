/*
 * Validates text as a float within Min and Max. The value is cast to string and parsed, then
 * compared inclusively or, when IsOpen is set, strictly. Infinite bounds are treated as absent,
 * both in the comparisons and in the error text built from MinStr and MaxStr.
 */
using System.Windows.Controls;

namespace Renledex.Utilities.RangeValidation
{
    public class FloatRangeValidation : ValidationRule
    {
        /// <summary>
        /// The infinities mark a missing bound. MinStr, MaxStr and the message selection compare
        /// against them directly.
        /// </summary>
        float _min = float.NegativeInfinity;
        float _max = float.PositiveInfinity;

        /// <summary>
        /// Selects strict comparisons (the bounds are excluded) when true.
        /// </summary>
        private bool isOpen = false;

        public FloatRangeValidation()
        {
        }

        public float Min
        {
            get { return _min; }
            set { _min = value; }
        }

        public float Max
        {
            get { return _max; }
            set { _max = value; }
        }

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                isOpen = value;
            }
        }

        public string MinStr
        {
            // Any finite Min, including float.MinValue, is shown as a number. Only negative
            // infinity shows as -∞.
            get { return Min == float.NegativeInfinity ? "-∞" : Min.ToString(); }
        }

        public string MaxStr
        {
            get { return Max == float.PositiveInfinity ? "∞" : Max.ToString(); }
        }

        /// <summary>
        /// Returns an error result rather than throwing for unparsable, non-string or null input,
        /// because each of these fails inside the try.
        /// </summary>
        public override ValidationResult Validate(object value,
                        System.Globalization.CultureInfo cultureInfo)
        {
            // Empty text leaves number at Min, so it passes a closed range and fails an open one.
            float number = _min; ;
            try
            {
                // The cast throws for a non-string value, and Length throws for null. Both are
                // caught below.
                if (((string)value).Length > 0)
                {
                    number = float.Parse((string)value);
                }
            }
            catch
            {
                // The wording follows which bounds are finite. With only Max=5 set and IsOpen
                // true, the message reads "… that is < 5".
                if (Min == float.NegativeInfinity && Max == float.PositiveInfinity) { return new ValidationResult(false, "Please enter a number"); }
                if (Min == float.NegativeInfinity) { if (IsOpen) { return new ValidationResult(false, "Please enter a number that is < " + MaxStr); } return new ValidationResult(false, "Please enter a number that is ≤ " + MaxStr); }
                if (Max == float.PositiveInfinity) { if (IsOpen) { return new ValidationResult(false, "Please enter a number that is > " + MinStr); } return new ValidationResult(false, "Please enter a number that is ≥ " + MinStr); }
                if (IsOpen) { return new ValidationResult(false, "Please enter a number that is > " + MinStr + " and < " + MaxStr); } return new ValidationResult(false, "Please enter a number that is ≥ " + MinStr + " and ≤ " + MaxStr);

            }

            if (IsOpen)
            {
                // In an open range, a value equal to either bound fails. With Min=1 and Max=2, the
                // input "1" is rejected.
                if (number <= Min || number >= Max)
                {
                    if (Max == float.PositiveInfinity && Min == float.NegativeInfinity) { return new ValidationResult(false, "Please enter a number"); }
                    if (Min == float.NegativeInfinity) { if (IsOpen) { return new ValidationResult(false, "Please enter a number that is < " + MaxStr); } return new ValidationResult(false, "Please enter a number that is ≤ " + MaxStr); }
                    if (Max == float.PositiveInfinity) { if (IsOpen) { return new ValidationResult(false, "Please enter a number that is > " + MinStr); } return new ValidationResult(false, "Please enter a number that is ≥ " + MinStr); }
                    if (IsOpen) { return new ValidationResult(false, "Please enter a number that is > " + MinStr + " and < " + MaxStr); } return new ValidationResult(false, "Please enter a number that is ≥ " + MinStr + " and ≤ " + MaxStr);
                }
                else
                {
                    return new ValidationResult(true, null);
                }
            }
            else
            {
                // The bounds themselves are accepted here. With Min=1 and Max=2, "1" and "2" both
                // pass.
                if (number < Min || number > Max)
                {
                    if (Max == float.PositiveInfinity && Min == float.NegativeInfinity) { return new ValidationResult(false, "Please enter a number"); }
                    if (Min == float.NegativeInfinity) { if (IsOpen) { return new ValidationResult(false, "Please enter a number that is < " + MaxStr); } return new ValidationResult(false, "Please enter a number that is ≤ " + MaxStr); }
                    if (Max == float.PositiveInfinity) { if (IsOpen) { return new ValidationResult(false, "Please enter a number that is > " + MinStr); } return new ValidationResult(false, "Please enter a number that is ≥ " + MinStr); }
                    if (IsOpen) { return new ValidationResult(false, "Please enter a number that is > " + MinStr + " and < " + MaxStr); } return new ValidationResult(false, "Please enter a number that is ≥ " + MinStr + " and ≤ " + MaxStr);
                }
                else
                {
                    return new ValidationResult(true, null);
                }
            }



        }
    }
}
