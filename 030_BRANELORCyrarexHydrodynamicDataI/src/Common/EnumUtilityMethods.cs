using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// Maps enum members to and from the text of their Description attributes.
    /// </summary>
    public static class EnumUtilityMethods
    {
        /// <summary>
        /// The Description text of the member, or the member name when it has none.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute attribute = field == null ? null : field.GetCustomAttribute<DescriptionAttribute>();

            return attribute == null ? value.ToString() : attribute.Description;
        }

        public static IEnumerable<string> GetEnumDescriptions(Type enumType)
        {
            return Enum.GetValues(enumType).Cast<Enum>().Select(GetEnumDescription);
        }

        public static T GetValueFromDescription<T>(string description)
        {
            foreach (Enum value in Enum.GetValues(typeof(T)))
            {
                if (GetEnumDescription(value) == description)
                    return (T)(object)value;
            }
            throw new ArgumentException("No " + typeof(T).Name + " has the description '" + description + "'.");
        }
    }
}
