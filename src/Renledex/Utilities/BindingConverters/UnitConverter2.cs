/*
 * Converts a number between storage and display units for a single-value WPF binding, with the
 * units and format held in bindable dependency properties. Convert records the incoming value in
 * Path and passes value, DisplayUnits and StringFormat to UnitConverter as a multi-binding array,
 * with StorageUnits as its parameter. ConvertBack parses the edited text for a float or double
 * target and converts it from DisplayUnits back to StorageUnits by matching the runtime enum type
 * of StorageUnits against a fixed list of unit enums. For any other target type it returns Path,
 * so it depends on Convert having run first on the same instance.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Renledex.Utilities.Enums;

namespace Renledex.Utilities.BindingConverters
{
    public partial class UnitConverter2 : DependencyObject, IValueConverter
    {
        /// <summary>
        /// All four properties are typed as object, so XAML can supply any of the unit enums
        /// without a separate converter per quantity.
        /// </summary>
        static UnitConverter2()
        {
            // Each property defaults to null; a null StorageUnits makes ConvertBack throw at
            // GetType, and a null DisplayUnits makes the enum unboxing cast throw.
            DisplayUnitsProperty = DependencyProperty.Register(
                "DisplayUnits",
                typeof (object),
                typeof (UnitConverter2),
                new UIPropertyMetadata(null));
            StorageUnitsProperty = DependencyProperty.Register(
                "StorageUnits",
                typeof (object),
                typeof (UnitConverter2),
                new UIPropertyMetadata(null));
            StringFormatProperty = DependencyProperty.Register(
                "StringFormat",
                typeof (object),
                typeof (UnitConverter2),
                new UIPropertyMetadata(null));
            // Path is written by Convert on every call and read by ConvertBack for target types
            // other than float and double.
            PathProperty = DependencyProperty.Register(
                "Path",
                typeof (object),
                typeof (UnitConverter2),
                new UIPropertyMetadata(null));
        }

        /// <summary>
        /// These fields are assigned once in the static constructor, which runs before any instance
        /// can use them.
        /// </summary>
        public static readonly DependencyProperty StorageUnitsProperty;
        public static readonly DependencyProperty DisplayUnitsProperty;
        public static readonly DependencyProperty StringFormatProperty;

        public object StorageUnits
        {
            get { return GetValue(StorageUnitsProperty); }
            set { SetValue(StorageUnitsProperty, value); }
        }

        public object DisplayUnits
        {
            get { return GetValue(DisplayUnitsProperty); }
            set { SetValue(DisplayUnitsProperty, value); }
        }

        /// <summary>
        /// Passed unchanged as the third multi-binding value; how it is applied is left to
        /// UnitConverter.
        /// </summary>
        public object StringFormat
        {
            get { return GetValue(StringFormatProperty); }
            set { SetValue(StringFormatProperty, value); }
        }

        public static readonly DependencyProperty PathProperty;

        public object Path
        {
            get { return GetValue(PathProperty); }
            set { SetValue(PathProperty, value); }
        }

        /// <summary>
        /// Shows the stored value in DisplayUnits with StringFormat, as UnitConverter does for a
        /// multi-binding.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Storing the value lets ConvertBack hand it back for non-numeric targets; an instance
            // shared by several bindings keeps only the last value.
            Path = value;
            // The incoming parameter is ignored and StorageUnits takes its place, and a new
            // UnitConverter is made on every call.
            return new UnitConverter().Convert(new[] { value, DisplayUnits, StringFormat }, targetType, StorageUnits, culture);
        }

        /// <summary>
        /// Parses the edited text and converts it from DisplayUnits into StorageUnits. The enum
        /// type is chosen from StorageUnits at run time, so DisplayUnits must be the same enum type
        /// or the cast throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string edit returns null, not UnsetValue, so it is handled differently from
            // unparseable text.
            var stringValue = value as string;

            if (stringValue == null)
                return null;

            // Only float and double targets get unit conversion. Any other target type gets Path
            // back.
            if (targetType == typeof (float))
            {
                // Both TryParse calls use the current culture, not the culture argument, so the
                // decimal separator follows the thread's culture.
                float f = 0f;

                // Unparseable text sets nothing, so the stored value is kept.
                if (float.TryParse((string) value, out f))
                {
                    // StorageUnits must be set here, because GetType is called on it.
                    var type = StorageUnits.GetType();

                    // Example: target float, text "2.5", StorageUnits a Length value: the Length
                    // test matches and FloatExtensionMethods.Convert gets 2.5f, DisplayUnits, then
                    // StorageUnits.
                    if (type == typeof (Area))
                        return FloatExtensionMethods.Convert(f, (Area) DisplayUnits, (Area) StorageUnits);
                    // AreaPerLength is the one float case sent through DoubleExtensionMethods: the
                    // float is widened to double and the result cast back to float.
                    if (type == typeof (AreaPerLength))
                        return (float) DoubleExtensionMethods.Convert((double) f, (AreaPerLength) DisplayUnits, (AreaPerLength) StorageUnits);
                    if (type == typeof (Density))
                        return FloatExtensionMethods.Convert(f, (Density) DisplayUnits, (Density) StorageUnits);
                    if (type == typeof (Force))
                        return FloatExtensionMethods.Convert(f, (Force) DisplayUnits, (Force) StorageUnits);
                    if (type == typeof (Length))
                        return FloatExtensionMethods.Convert(f, (Length) DisplayUnits, (Length) StorageUnits);
                    if (type == typeof (LineLoad))
                        return FloatExtensionMethods.Convert(f, (LineLoad) DisplayUnits, (LineLoad) StorageUnits);
                    if (type == typeof (Moment))
                        return FloatExtensionMethods.Convert(f, (Moment) DisplayUnits, (Moment) StorageUnits);
                    if (type == typeof (MomentofInertia))
                        return FloatExtensionMethods.Convert(f, (MomentofInertia) DisplayUnits, (MomentofInertia) StorageUnits);
                    if (type == typeof (Pressure))
                        return FloatExtensionMethods.Convert(f, (Pressure) DisplayUnits, (Pressure) StorageUnits);
                    if (type == typeof (SectionModulus))
                        return FloatExtensionMethods.Convert(f, (SectionModulus) DisplayUnits, (SectionModulus) StorageUnits);
                }
                else
                    return DependencyProperty.UnsetValue;

                // A unit type not listed above returns the parsed number unchanged, in display
                // units.
                return f;
            }
            else if (targetType == typeof (double))
            {
                // The same ten unit types are tested in the same order, calling
                // DoubleExtensionMethods directly with no narrowing.
                double d = 0;

                if (double.TryParse((string) value, out d))
                {
                    // Example: text "abc" fails TryParse and returns UnsetValue before this line,
                    // so StorageUnits is read only for parseable text.
                    var type = StorageUnits.GetType();

                    if (type == typeof (Area))
                        return DoubleExtensionMethods.Convert(d, (Area) DisplayUnits, (Area) StorageUnits);
                    if (type == typeof (AreaPerLength))
                        return DoubleExtensionMethods.Convert(d, (AreaPerLength) DisplayUnits, (AreaPerLength) StorageUnits);
                    if (type == typeof (Density))
                        return DoubleExtensionMethods.Convert(d, (Density) DisplayUnits, (Density) StorageUnits);
                    if (type == typeof (Force))
                        return DoubleExtensionMethods.Convert(d, (Force) DisplayUnits, (Force) StorageUnits);
                    if (type == typeof (Length))
                        return DoubleExtensionMethods.Convert(d, (Length) DisplayUnits, (Length) StorageUnits);
                    if (type == typeof (LineLoad))
                        return DoubleExtensionMethods.Convert(d, (LineLoad) DisplayUnits, (LineLoad) StorageUnits);
                    if (type == typeof (Moment))
                        return DoubleExtensionMethods.Convert(d, (Moment) DisplayUnits, (Moment) StorageUnits);
                    if (type == typeof (MomentofInertia))
                        return DoubleExtensionMethods.Convert(d, (MomentofInertia) DisplayUnits, (MomentofInertia) StorageUnits);
                    if (type == typeof (Pressure))
                        return DoubleExtensionMethods.Convert(d, (Pressure) DisplayUnits, (Pressure) StorageUnits);
                    if (type == typeof (SectionModulus))
                        return DoubleExtensionMethods.Convert(d, (SectionModulus) DisplayUnits, (SectionModulus) StorageUnits);
                }
                else
                    return DependencyProperty.UnsetValue;

                // As in the float branch, unparsed text sets nothing, and unlisted unit types
                // return the number unconverted.
                return d;
            }

            // Reached for any target other than float or double, such as int or string: the value
            // Convert last stored is returned, or null if Convert never ran on this instance.
            return Path;
        }
    }
}
