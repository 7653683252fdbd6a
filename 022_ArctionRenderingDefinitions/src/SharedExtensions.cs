/*
 * Returns the DescriptionAttribute text of an enum member. The member is found by matching the
 * value among the enum's defined values and reflecting on it, and anything without a match or
 * without the attribute gets a fixed fallback text.
 */
using System;
using System.Linq;

namespace Arction.RenderingDefinitions
{
    /// <summary>
    /// Shared extension methods.
    /// </summary>
    public static class SharedExtensions
    {
        /// <summary>
        /// Converts an enum value to its description string.
        /// </summary>
        /// <typeparam name="T">any enum type.</typeparam>
        /// <param name="e">any enum.</param>
        /// <returns>a string containing the enum description string when available. Otherwise "Unspecified Error".</returns>
        public static string ToString<T>(this T e) where T : IConvertible
        {
            // An instance ToString always wins overload resolution, so this method runs only when
            // called with an explicit type argument or as a static call. Non-enum arguments get
            // the fallback text.
            if (e is Enum)
            {
                System.Type type = e.GetType();
                foreach (object val in System.Enum.GetValues(type))
                {
                    if (val.Equals(e))
                    {
                        // When several names share a value, GetEnumName picks one and only that
                        // member's attribute is read. Undefined values, such as flag combinations,
                        // find no match.
                        var memInfo = type.GetMember(type.GetEnumName(val)).First();
                        var descriptionAttribute = memInfo.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false).FirstOrDefault() as System.ComponentModel.DescriptionAttribute;
                        if (descriptionAttribute != null)
                            return descriptionAttribute.Description;
                    }
                }
            }

            return "Unspecified Error";
        }
    }
}
