/*
 * Converts a numeric quantity between a storage unit and a display unit for a WPF MultiBinding,
 * and formats the result as text. Convert reads the value, the display unit and a format string
 * from the bound values, and takes the storage unit from the converter parameter. The runtime type
 * of the storage unit picks which of ten quantity kinds to convert. ConvertBack parses edited text
 * and converts it from display units back to storage units. It uses the units that the most recent
 * Convert call saved on this instance, so it depends on Convert having run first.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Renledex.Utilities.Enums;

namespace Renledex.Utilities.BindingConverters
{
    /// <summary>
    /// Deriving from DependencyObject lets the converter keep the inputs of its last Convert call
    /// in dependency properties, which ConvertBack then reads. That state belongs to the instance,
    /// so bindings that share one converter instance overwrite each other's units. Like any
    /// DependencyObject, it must be used on the thread that created it.
    /// </summary>
    public class UnitConverter : DependencyObject, IMultiValueConverter
    {
        /// <summary>
        /// Holds the unit the user sees. Convert sets it from the second bound value, and
        /// ConvertBack uses it as the unit to convert from.
        /// </summary>
        private object DisplayUnits
        {
            get { return GetValue(DisplayUnitsProperty); }
            set { SetValue(DisplayUnitsProperty, value); }
        }

        /// <summary>
        /// Holds the raw value from the first bound value. ConvertBack returns it unchanged when
        /// the target type is neither float nor double.
        /// </summary>
        private object Path
        {
            get { return GetValue(PathProperty); }
            set { SetValue(PathProperty, value); }
        }

        /// <summary>
        /// Holds the unit the value is stored in, taken from the converter parameter rather than
        /// from a binding. Convert dispatches on its runtime type.
        /// </summary>
        private object StorageUnits
        {
            get { return GetValue(StorageUnitsProperty); }
            set { SetValue(StorageUnitsProperty, value); }
        }

        /// <summary>
        /// Holds the format string from the third bound value. It is cast to string when the result
        /// is formatted.
        /// </summary>
        private object StringFormat
        {
            get { return GetValue(StringFormatProperty); }
            set { SetValue(StringFormatProperty, value); }
        }

        /// <summary>
        /// The four properties are registered as object with a null default, so the enum values are
        /// boxed and type checks happen at runtime through GetType and casts.
        /// </summary>
        public static readonly DependencyProperty DisplayUnitsProperty =
            DependencyProperty.Register(
                "DisplayUnits",
                typeof(object),
                typeof(UnitConverter),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty PathProperty =
            DependencyProperty.Register(
                "Path",
                typeof(object),
                typeof(UnitConverter),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty StorageUnitsProperty =
            DependencyProperty.Register(
                "StorageUnits",
                typeof(object),
                typeof(UnitConverter),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty StringFormatProperty =
            DependencyProperty.Register(
                "StringFormat",
                typeof(object),
                typeof(UnitConverter),
                new UIPropertyMetadata(null));

        #region IMultiValueConverter Members

        /// <summary>
        /// Expects at least three values, in this order: raw number, display unit, format string.
        /// The parameter must be a storage-unit enum value.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // These assignments happen before the unset check, so a call that returns early still
            // replaces the saved units that ConvertBack will use.
            Path = values[0];
            DisplayUnits = values[1];
            StringFormat = values[2];
            StorageUnits = parameter;

            object[] bindings = values;
            // If any binding has not resolved yet and yields UnsetValue, an empty string is shown
            // instead of attempting a conversion.
            for (int i = 0; i < bindings.Length; i++)
            {
                if (bindings[i] == DependencyProperty.UnsetValue)
                {
                    return "";
                }
            }

            // Only double and float raw values are converted. Any other type falls through to a
            // null result.
            if (Path is double)
            {
                var value = 0D;
                // The storage unit's enum type selects the quantity kind. The display unit is cast
                // to that same type, so both must belong to the same enum or the cast throws.
                var type = StorageUnits.GetType();
                if (type == typeof(Area))
                {
                    value = ((double)Path).Convert((Area)StorageUnits, (Area)DisplayUnits);
                }
                else if (type == typeof(AreaPerLength))
                {
                    value = ((double)Path).Convert((AreaPerLength)StorageUnits, (AreaPerLength)DisplayUnits);
                }
                else if (type == typeof(Density))
                {
                    value = ((double)Path).Convert((Density)StorageUnits, (Density)DisplayUnits);
                }
                else if (type == typeof(Force))
                {
                    value = ((double)Path).Convert((Force)StorageUnits, (Force)DisplayUnits);
                }
                else if (type == typeof(Length))
                {
                    value = ((double)Path).Convert((Length)StorageUnits, (Length)DisplayUnits);
                }
                else if (type == typeof(LineLoad))
                {
                    value = ((double)Path).Convert((LineLoad)StorageUnits, (LineLoad)DisplayUnits);
                }
                else if (type == typeof(Moment))
                {
                    value = ((double)Path).Convert((Moment)StorageUnits, (Moment)DisplayUnits);
                }
                else if (type == typeof(MomentofInertia))
                {
                    value = ((double)Path).Convert((MomentofInertia)StorageUnits, (MomentofInertia)DisplayUnits);
                }
                else if (type == typeof(Pressure))
                {
                    value = ((double)Path).Convert((Pressure)StorageUnits, (Pressure)DisplayUnits);
                }
                else if (type == typeof(SectionModulus))
                {
                    value = ((double)Path).Convert((SectionModulus)StorageUnits, (SectionModulus)DisplayUnits);
                }
                // Formatting uses the current culture, not the culture argument. For example, a
                // converted 2.5 with format "F2" becomes "2.50" under a culture that uses a period
                // as the decimal separator.
                return value.ToString((string)StringFormat);
            }
            else if (Path is float)
            {
                // This mirrors the double branch, but the conversion extensions work on float, so
                // precision stays at single precision until formatting.
                var value = 0.0f;
                var type = StorageUnits.GetType();
                if (type == typeof(Area))
                {
                    value = ((float)Path).Convert((Area)StorageUnits, (Area)DisplayUnits);
                }
                else if (type == typeof(AreaPerLength))
                {
                    value = ((float)Path).Convert((AreaPerLength)StorageUnits, (AreaPerLength)DisplayUnits);
                }
                else if (type == typeof(Density))
                {
                    value = ((float)Path).Convert((Density)StorageUnits, (Density)DisplayUnits);
                }
                else if (type == typeof(Force))
                {
                    value = ((float)Path).Convert((Force)StorageUnits, (Force)DisplayUnits);
                }
                else if (type == typeof(Length))
                {
                    value = ((float)Path).Convert((Length)StorageUnits, (Length)DisplayUnits);
                }
                else if (type == typeof(LineLoad))
                {
                    value = ((float)Path).Convert((LineLoad)StorageUnits, (LineLoad)DisplayUnits);
                }
                else if (type == typeof(Moment))
                {
                    value = ((float)Path).Convert((Moment)StorageUnits, (Moment)DisplayUnits);
                }
                else if (type == typeof(MomentofInertia))
                {
                    value = ((float)Path).Convert((MomentofInertia)StorageUnits, (MomentofInertia)DisplayUnits);
                }
                else if (type == typeof(Pressure))
                {
                    value = ((float)Path).Convert((Pressure)StorageUnits, (Pressure)DisplayUnits);
                }
                else if (type == typeof(SectionModulus))
                {
                    value = ((float)Path).Convert((SectionModulus)StorageUnits, (SectionModulus)DisplayUnits);
                }
                // As in the double branch, the format string comes from the third bound value, and
                // the culture argument is not passed to ToString.
                return value.ToString((string)StringFormat);
            }
            // A raw value that is neither double nor float yields null, which the target receives
            // as its value.
            return null;
        }

        /// <summary>
        /// Returns a single-element array, so only the first binding, the raw value, receives a
        /// converted value. The direction is reversed here, from DisplayUnits to StorageUnits,
        /// using the units saved by the last Convert.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            var str = value as String;
            // Input that is not a string produces null rather than an array.
            if (str == null) return null;

            // targetTypes[0] is the type of the first binding's source, and it decides whether the
            // text is parsed as float or double.
            if (targetTypes[0] == typeof(Single))
            {
                var d = 0f;
                // TryParse without a format provider uses the current culture, which matches how
                // Convert formatted the text.
                if (Single.TryParse((String)value, out d))
                {
                    // The quantity kind here comes from targetTypes[1], the type of the
                    // display-unit binding. Convert instead used the runtime type of the
                    // parameter.
                    var type = targetTypes[1];
                    if (type == typeof(Area))
                    {
                        return new object[] { d.Convert((Area)DisplayUnits, (Area)StorageUnits) };
                    }
                    else if (type == typeof(AreaPerLength))
                    {
                        // Area per length is converted through a double and cast back to float,
                        // unlike the other float cases, which convert the float directly.
                        return new object[] { (float)((double)d).Convert((AreaPerLength)DisplayUnits, (AreaPerLength)StorageUnits) };
                    }
                    else if (type == typeof(Density))
                    {
                        return new object[] { d.Convert((Density)DisplayUnits, (Density)StorageUnits) };
                    }
                    else if (type == typeof(Force))
                    {
                        return new object[] { d.Convert((Force)DisplayUnits, (Force)StorageUnits) };
                    }
                    else if (type == typeof(Length))
                    {
                        return new object[] { d.Convert((Length)DisplayUnits, (Length)StorageUnits) };
                    }
                    else if (type == typeof(LineLoad))
                    {
                        return new object[] { d.Convert((LineLoad)DisplayUnits, (LineLoad)StorageUnits) };
                    }
                    else if (type == typeof(Moment))
                    {
                        return new object[] { d.Convert((Moment)DisplayUnits, (Moment)StorageUnits) };
                    }
                    else if (type == typeof(MomentofInertia))
                    {
                        return new object[] { d.Convert((MomentofInertia)DisplayUnits, (MomentofInertia)StorageUnits) };
                    }
                    else if (type == typeof(Pressure))
                    {
                        return new object[] { d.Convert((Pressure)DisplayUnits, (Pressure)StorageUnits) };
                    }
                    else if (type == typeof(SectionModulus))
                    {
                        return new object[] { d.Convert((SectionModulus)DisplayUnits, (SectionModulus)StorageUnits) };
                    }
                }
                else
                {
                    // Text that does not parse sets nothing, so the stored value is kept.
                    return new object[] { DependencyProperty.UnsetValue };
                }
                // If no quantity branch matches, the parsed number is passed through unconverted.
                return new object[] { d };
            }
            else if (targetTypes[0] == typeof(Double))
            {
                var d = 0.0;
                // The double path parses with the current culture as well, and then dispatches on
                // targetTypes[1] in the same way as the float path.
                if (Double.TryParse((String)value, out d))
                {

                    var type = targetTypes[1];
                    if (type == typeof(Area))
                    {
                        return new object[] { d.Convert((Area)DisplayUnits, (Area)StorageUnits) };
                    }
                    else if (type == typeof(AreaPerLength))
                    {
                        return new object[] { d.Convert((AreaPerLength)DisplayUnits, (AreaPerLength)StorageUnits) };
                    }
                    else if (type == typeof(Density))
                    {
                        return new object[] { d.Convert((Density)DisplayUnits, (Density)StorageUnits) };
                    }
                    else if (type == typeof(Force))
                    {
                        return new object[] { d.Convert((Force)DisplayUnits, (Force)StorageUnits) };
                    }
                    else if (type == typeof(Length))
                    {
                        return new object[] { d.Convert((Length)DisplayUnits, (Length)StorageUnits) };
                    }
                    else if (type == typeof(LineLoad))
                    {
                        return new object[] { d.Convert((LineLoad)DisplayUnits, (LineLoad)StorageUnits) };
                    }
                    else if (type == typeof(Moment))
                    {
                        return new object[] { d.Convert((Moment)DisplayUnits, (Moment)StorageUnits) };
                    }
                    else if (type == typeof(MomentofInertia))
                    {
                        return new object[] { d.Convert((MomentofInertia)DisplayUnits, (MomentofInertia)StorageUnits) };
                    }
                    else if (type == typeof(Pressure))
                    {
                        return new object[] { d.Convert((Pressure)DisplayUnits, (Pressure)StorageUnits) };
                    }
                    else if (type == typeof(SectionModulus))
                    {
                        return new object[] { d.Convert((SectionModulus)DisplayUnits, (SectionModulus)StorageUnits) };
                    }
                }
                else
                {
                    return new object[] { DependencyProperty.UnsetValue };
                }
                // This follows the same rule as the float branch above: on a failed parse nothing
                // is set, and on an unknown quantity kind, d is returned without unit conversion.
                return new object[] { d };
            }
            // For any other source type, the last raw value seen by Convert is returned unchanged,
            // so no edit is written back.
            return new[] { Path };
        }

        #endregion IMultiValueConverter Members
    }
}
