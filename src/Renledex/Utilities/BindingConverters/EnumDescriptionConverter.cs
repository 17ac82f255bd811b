/*
 * Shows an enum value as the text of its DescriptionAttribute, or as its name when the field has
 * no custom attributes; non-enum input becomes null. Both members are implemented explicitly, so
 * they are reachable only through IValueConverter, and converting back throws.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;

namespace Renledex.Utilities.BindingConverters
{
    public class EnumDescriptionConverter : IValueConverter
    {
        private string GetEnumDescription(Enum enumObj)
        {
            // Reflection looks up the public field whose name matches the value's ToString text.
            var fieldInfo = enumObj.GetType().GetField(enumObj.ToString());

            var attribArray = fieldInfo.GetCustomAttributes(false);

            if (attribArray.Length == 0)
                return enumObj.ToString();
            else
            {
                // Only the first custom attribute on the field is consulted.
                var attrib = attribArray[0] as DescriptionAttribute;
                return attrib.Description;
            }
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Enum)
            {
                var myEnum = (Enum) value;

                return GetEnumDescription(myEnum);
            }
            else return null;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("Convert Back not implemented for descriptions");
        }
    }
}
