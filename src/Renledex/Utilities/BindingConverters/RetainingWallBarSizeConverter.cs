/*
 * Supplies the list of sizes a retaining-wall reinforcement picker shows, from two bound values:
 * an array of enumeration members and a reinforcement type. On the first conversion it splits the
 * array with IsType into a rebar list and a mesh list. It appends a Custom entry to each and keeps
 * both in fields, so later calls only choose between them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using Renledex.Core.Reinforcement;
using Renledex.Core.Wall;

namespace Renledex.Utilities.BindingConverters
{
    public class RetainingWallBarSizeConverter: IMultiValueConverter
    {
        /// <summary>
        /// Built once per converter instance together with wireList; later calls return these same
        /// list objects, whatever values[0] then holds.
        /// </summary>
        private List<EnumerationExtension.EnumerationMember> barList;
        private List<EnumerationExtension.EnumerationMember> wireList;

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            EnumerationExtension.EnumerationMember[] sizeItems = values[0] as EnumerationExtension.EnumerationMember[];

            // Testing barList alone is enough because both lists are filled in this one block.
            if (barList == null)
            {
                barList = new List<EnumerationExtension.EnumerationMember>();

                EnumerationExtension.EnumerationMember item;
                for (int ii = 0; ii < sizeItems.Length; ii++)
                {
                    item = sizeItems[ii];
                    if (this.IsType(item, WallReinfType.Rebar))
                        barList.Add(item);
                }

                // Custom goes after the filtered sizes, so it is the last entry; its text comes
                // from the EnumerationExtension description for the MildSizes type.
                EnumerationExtension ex = new EnumerationExtension(typeof(MildSizes));
                EnumerationExtension.EnumerationMember custom = new EnumerationExtension.EnumerationMember();
                custom.Value = MildSizes.Custom;
                custom.Description = ex.GetDescription(custom.Value.ToString());
                barList.Add(custom);

                wireList = new List<EnumerationExtension.EnumerationMember>();

                for (int ii = 0; ii < sizeItems.Length; ii++)
                {
                    item = sizeItems[ii];
                    if (this.IsType(item, WallReinfType.Mesh))
                        wireList.Add(item);
                }

                ex = new EnumerationExtension(typeof(MildSizes));
                custom = new EnumerationExtension.EnumerationMember();
                custom.Value = MildSizes.Custom;
                custom.Description = ex.GetDescription(custom.Value.ToString());
                wireList.Add(custom);
            }

            // Any type other than Rebar, Mesh included, selects the mesh list.
            if ((WallReinfType)values[1] == WallReinfType.Rebar)
                return barList;

            return wireList;
        }

        /// <summary>
        /// Sorts by the text of the member's value: rebar if it contains Rebar, mesh if it lacks
        /// Rebar but contains D, so text holding both counts only as rebar; any other requested
        /// type gives false.
        /// </summary>
        private bool IsType(EnumerationExtension.EnumerationMember item, WallReinfType types)
        {
            switch (types)
            {
                case WallReinfType.Rebar:
                    if (item.Value.ToString().Contains("Rebar"))
                        return true;
                    break;
                case WallReinfType.Mesh:
                    if (!item.Value.ToString().Contains("Rebar")
                        && item.Value.ToString().Contains("D"))
                        return true;
                    break;
            }
            return false;
        }
        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
