/*
 * Validates text as an Int32 within Min and Max. The string value is parsed, then compared
 * inclusively or, when IsOpen is set, strictly. Int32.MinValue and Int32.MaxValue act as "no
 * bound" sentinels, both in the error wording and in MinStr and MaxStr.
 */
using System;
using System.Windows.Controls;

namespace Renledex.Utilities.RangeValidation
{
    public class IntegerRangeValidation : ValidationRule
    {
        /// <summary>
        /// The extreme Int32 values double as "unbounded". A real bound equal to one of them is
        /// indistinguishable from no bound.
        /// </summary>
        int _min = Int32.MinValue;
        int _max = Int32.MaxValue;

        private bool isOpen = false;

        public IntegerRangeValidation()
        {
        }

        public int Min
        {
            get { return _min; }
            set { _min = value; }
        }

        public int Max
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
            // Because of the sentinel, Min = Int32.MinValue is shown as -∞ even though it is a
            // finite integer.
            get { return Min == int.MinValue ? "-∞" : Min.ToString(); }
        }

        public string MaxStr
        {
            get { return Max == int.MaxValue ? "∞" : Max.ToString(); }
        }
        public override ValidationResult Validate(object value,
                        System.Globalization.CultureInfo cultureInfo)
        {
            // Empty text leaves number at Min. A closed range then accepts it, and an open range
            // rejects it.
            int number = _min; ;
            try
            {
                if (((string)value).Length > 0)
                {
                    // Int32.Parse rejects "3.5" with a format error and "99999999999" with an
                    // overflow error. Both are caught and reported as "Please enter a integer…".
                    number = Int32.Parse((string)value);
                }
            }
            catch
            {
                // With Min=1 and Max=9, closed, the input "x" gives "Please enter a integer that
                // is ≥ 1 and ≤ 9".
                if (Min == Int32.MinValue && Max == Int32.MaxValue) { return new ValidationResult(false, "Please enter a integer"); }
                if (Min == Int32.MinValue) { if (IsOpen) { return new ValidationResult(false, "Please enter a integer that is < " + MaxStr); } return new ValidationResult(false, "Please enter a integer that is ≤ " + MaxStr); }
                if (Max == Int32.MaxValue) { if (IsOpen) { return new ValidationResult(false, "Please enter a integer that is > " + MinStr); } return new ValidationResult(false, "Please enter a integer that is ≥ " + MinStr); }
                if (IsOpen) { return new ValidationResult(false, "Please enter a integer that is > " + MinStr + " and < " + MaxStr); } return new ValidationResult(false, "Please enter a integer that is ≥ " + MinStr + " and ≤ " + MaxStr);

            }

            if (IsOpen)
            {
                // Open mode excludes the bounds. Even with the default sentinels, exactly
                // Int32.MinValue and Int32.MaxValue are rejected.
                if (number <= Min || number >= Max)
                {
                    if (Max == Int32.MaxValue && Min == Int32.MinValue) { return new ValidationResult(false, "Please enter a integer"); }
                    if (Min == Int32.MinValue) { if (IsOpen) { return new ValidationResult(false, "Please enter a integer that is < " + MaxStr); } return new ValidationResult(false, "Please enter a integer that is ≤ " + MaxStr); }
                    if (Max == Int32.MaxValue) { if (IsOpen) { return new ValidationResult(false, "Please enter a integer that is > " + MinStr); } return new ValidationResult(false, "Please enter a integer that is ≥ " + MinStr); }
                    if (IsOpen) { return new ValidationResult(false, "Please enter a integer that is > " + MinStr + " and < " + MaxStr); } return new ValidationResult(false, "Please enter a integer that is ≥ " + MinStr + " and ≤ " + MaxStr);
                }
                else
                {
                    return new ValidationResult(true, null);
                }
            }
            else
            {
                // Closed mode with the default sentinels accepts every value that Int32.Parse can
                // produce.
                if (number < Min || number > Max)
                {
                    if (Max == Int32.MaxValue && Min == Int32.MinValue) { return new ValidationResult(false, "Please enter a integer"); }
                    if (Min == Int32.MinValue) { if (IsOpen) { return new ValidationResult(false, "Please enter a integer that is < " + MaxStr); } return new ValidationResult(false, "Please enter a integer that is ≤ " + MaxStr); }
                    if (Max == Int32.MaxValue) { if (IsOpen) { return new ValidationResult(false, "Please enter a integer that is > " + MinStr); } return new ValidationResult(false, "Please enter a integer that is ≥ " + MinStr); }
                    if (IsOpen) { return new ValidationResult(false, "Please enter a integer that is > " + MinStr + " and < " + MaxStr); } return new ValidationResult(false, "Please enter a integer that is ≥ " + MinStr + " and ≤ " + MaxStr);
                }
                else
                {
                    return new ValidationResult(true, null);
                }
            }



        }
    }
}
