using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Markup;

namespace Renledex.Utilities
{
    /// <summary>
    /// Lists an enum's values with their [Description] texts, for pick lists (as a XAML markup
    /// extension or from code).
    /// </summary>
    public class EnumerationExtension : MarkupExtension
    {
        private readonly Type enumType;

        public EnumerationExtension(Type enumType)
        {
            this.enumType = enumType;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Enum.GetValues(enumType).Cast<object>()
                .Select(value => new EnumerationMember { Value = value, Description = GetDescription(value) })
                .ToArray();
        }

        /// <summary>
        /// The [Description] of a value, given as the value or its name; the name where there is none.
        /// </summary>
        public string GetDescription(object enumValue)
        {
            var name = enumValue.ToString();
            var attribute = enumType.GetField(name)?.GetCustomAttributes(typeof(DescriptionAttribute), false)
                .FirstOrDefault() as DescriptionAttribute;
            return attribute == null ? name : attribute.Description;
        }

        public class EnumerationMember
        {
            public string Description { get; set; }
            public object Value { get; set; }
        }
    }
}
