/*
 * Returns the mesh sizes that fit a bar type: values[0] is an enumeration member array and
 * values[1] is a BarTypes value or null. The two lists are static, so the first call on any
 * instance builds them and every instance shares them after that. Members are sorted by whether
 * their value text contains "Mesh_D" or "Mesh_W".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using Renledex.Core.Reinforcement;
using static Renledex.Utilities.EnumerationExtension;

namespace Renledex.Utilities.BindingConverters
{
    public class AvailableWireSizeConverter : IMultiValueConverter
    {
        public static List<EnumerationMember> smoothList = null;
        public static List<EnumerationMember> deformedList = null;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var items = values[0] as EnumerationMember[];
            // Only smoothList is tested, and it is assigned after deformedList, so both lists are
            // built together on the first call.
            if (smoothList == null)
            {
                deformedList = new List<EnumerationMember>();
                foreach (var item in items)
                    if (IsType(item, BarTypes.Deformed))
                        deformedList.Add(item);
                var members = new EnumerationExtension(typeof (MildSizes));
                var smooth = new EnumerationMember { Value = MildSizes.Custom, Description = members.GetDescription(MildSizes.Custom.ToString()) };
                deformedList.Add(smooth);

                smoothList = new List<EnumerationMember>();
                foreach (var item in items)
                    if (IsType(item, BarTypes.Smooth))
                        smoothList.Add(item);
                // The same Custom member object is appended last to both lists.
                smoothList.Add(smooth);
            }

            // A null bar type falls back to the smooth list, as Smooth does; any other BarTypes
            // value returns the deformed list.
            if (values[1] == null)
                return smoothList;

            if ((BarTypes) values[1] == BarTypes.Smooth)
                return smoothList;

            return deformedList;
        }

        /// <summary>
        /// A member that matches neither text, or a BarTypes value other than these two, returns
        /// false, so that member lands in neither list.
        /// </summary>
        private bool IsType(EnumerationMember item, BarTypes types)
        {
            switch (types)
            {
                case BarTypes.Deformed:
                    if (item.Value.ToString().Contains("Mesh_D"))
                        return true;
                    break;
                case BarTypes.Smooth:
                    if (item.Value.ToString().Contains("Mesh_W"))
                        return true;
                    break;
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
