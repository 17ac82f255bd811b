/*
 * Splits an enumeration member array into a bar list and a wire list, and the converter parameter
 * picks which one is returned. Both lists are built once per instance on the first call and kept
 * in fields, so later calls ignore the bound value. IsType sorts each member by whether its value
 * text contains "Rebar".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Renledex.Core.Reinforcement;
using static Renledex.Utilities.EnumerationExtension;

namespace Renledex.Utilities.BindingConverters
{
    public class AvailableBarSizeConverter : IValueConverter
    {
        #region IValueConverter Members
        List<EnumerationMember> barList;
        List<EnumerationMember> wireList;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // On the first call the value must be an EnumerationMember array; anything else leaves
            // items null and the first loop throws.
            var items = value as EnumerationMember[];
            if (barList == null)
            {
                barList = new List<EnumerationMember>();
                foreach (var item in items)
                    if (IsType(item, Types.Rebar))

                        barList.Add(item);
                // A Custom entry from MildSizes, with its looked-up description, is appended to
                // the bar list only, after the filtered members.
                var members = new EnumerationExtension(typeof(MildSizes));
                var smooth = new EnumerationMember {Value = MildSizes.Custom, Description = members.GetDescription(MildSizes.Custom.ToString())};
                barList.Add(smooth);

                wireList = new List<EnumerationMember>();
                foreach (var item in items)
                    if (IsType(item, Types.Mesh))
                        wireList.Add(item);
            }

            // The parameter must be a boxed Types value. Rebar selects the bar list, and any other
            // value selects the wire list.
            if ((Types) parameter == Types.Rebar)
                return barList;

            return wireList;
        }

        private bool IsType(EnumerationMember item, Types types)
        {
            switch (types)
            {
                case Types.Rebar:
                    if (item.Value.ToString().Contains("Rebar"))
                        return true;
                    break;
                case Types.Mesh:
                    if (!item.Value.ToString().Contains("Rebar"))
                        return true;
                    break;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
