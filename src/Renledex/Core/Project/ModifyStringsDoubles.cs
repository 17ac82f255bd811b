/*
 * Applies a short edit expression to an existing number: a leading +, -, * or / combines the rest
 * with the base value, and anything else replaces it outright.
 */
using System;

namespace Renledex.Core.Project
{
    public static class ModifyStringsDoubles
    {
        /// <summary>
        /// With base 10: "+5" gives 15, "-5" gives 5, "*3" gives 30, "/3" gives 3 (integer
        /// division), and "7" gives 7. An empty string fails on newValue[0].
        /// </summary>
        public static int ToString(int baseValue, String newValue)
        {
            if (newValue[0] == '+')
            {
                // TrimStart removes every leading '+', so "++5" still adds 5.
                newValue = newValue.TrimStart(new[] { '+' });
                return baseValue + int.Parse(newValue);
            }
            // A leading minus is always read as subtraction, never as a negative number.
            if (newValue[0] == '-')
            {
                newValue = newValue.TrimStart(new[] { '-' });
                return baseValue - int.Parse(newValue);
            }
            if (newValue[0] == '*')
            {
                newValue = newValue.TrimStart(new[] { '*' });
                return baseValue * int.Parse(newValue);
            }
            if (newValue[0] == '/')
            {
                newValue = newValue.TrimStart(new[] { '/' });
                return baseValue / int.Parse(newValue);
            }
            return int.Parse(newValue);
        }

        public static double ToString(double baseValue, String newValue)
        {
            if (newValue[0] == '+')
            {
                newValue = newValue.TrimStart(new[] { '+' });
                return baseValue + double.Parse(newValue);
            }
            if (newValue[0] == '-')
            {
                newValue = newValue.TrimStart(new[] { '-' });
                return baseValue - double.Parse(newValue);
            }
            if (newValue[0] == '*')
            {
                newValue = newValue.TrimStart(new[] { '*' });
                return baseValue * double.Parse(newValue);
            }
            if (newValue[0] == '/')
            {
                newValue = newValue.TrimStart(new[] { '/' });
                // Unlike the int version, dividing by "/0" does not throw; it follows IEEE rules.
                return baseValue / double.Parse(newValue);
            }
            return double.Parse(newValue);
        }

        /// <summary>
        /// Strings have no arithmetic, so the new text simply replaces the base.
        /// </summary>
        public static string ToString(string baseValue, String newValue)
        {
            return newValue;
        }
    }
}
