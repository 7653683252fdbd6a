using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using EvtaTix.Ascent.Common.Utility;

namespace EvtaTix.Ascent.Common.Utility
{
    /// <summary>
    /// Contains several useful methods for using Enums. In particular, 
    /// ParseEnum is very convenient for parsing enums with xml elements where the invariant
    /// culture must be specified and there can be no exceptions thrown. ParseEnum
    /// returns a provided default value if any kind of error occurs instead of 
    /// throwing an exception.
    /// </summary>
    /// <remarks>
    /// Many of these methods should be extracted to extension methods on each individual enum type.
    /// </remarks>
    public static class EnumHelper
    {
        /// <summary>
        /// Gets a list of the values defined by the given Enum without converting or localizing the items
        /// </summary>
        /// <param name="enumType">The type of enum to query.</param>
        /// <returns>A read-only list of the items</returns>
        public static IReadOnlyCollection<string> GetAllEnum(Type enumType)
        {
            // The public static fields of an enum type are exactly its members, so this returns
            // the raw member names.
            return enumType.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).Select(item => item.Name).ToList();
        }

        /// <summary>
        /// Returns an enumeration of all the values of the specified type.
        /// </summary>
        /// <typeparam name="T">The enumeration to return the values from.</typeparam>
        /// <returns>An IEnumerable of the requested values.</returns>
        public static IEnumerable<T> GetEnumerationAsIEnumerable<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// Parses an enum which is assumed to be written in invariant culture (xml standard).
        /// Will return the defaultValue without throwing an exception if 
        /// the string value is not parsed properly. Finally, value of "0" is also a valid value for an enum
        /// where default declarations were not provided
        /// </summary>
        /// <typeparam name="T">Enumeration Type T</typeparam>
        /// <param name="value">String value of the enumration</param>
        /// <param name="defaultValue">Returned if parsing wasn't successful</param>
        /// <param name="ignoreCase">If true Enum.Parse will ignore case</param>
        public static T ParseEnum<T>(string value, T defaultValue = default(T), bool ignoreCase = true)
            where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }

            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            T result;
            // Enum.TryParse also accepts numeric strings, including numbers that no member
            // defines, and comma-separated flag names. Only strings it rejects fall back to
            // defaultValue.
            return Enum.TryParse(value, ignoreCase, out result) ? result : defaultValue;
        }

        public static T ParseEnum<T>(int value, T defaultValue = default(T))
            where T : struct, IComparable, IFormattable, IConvertible
        {
            // Goes through the string parser with invariant digits, so any int that fits the
            // underlying type is accepted.
            return ParseEnum(value.ToString(CultureInfo.InvariantCulture), defaultValue);
        }

        /// <summary>
        /// Reaches into an xml setting node to retrieve the value very safely and return a 
        /// default value where there are any problems processing nodes.
        /// </summary>
        /// <typeparam name="T">Enumeration Type</typeparam>
        /// <param name="settingsNode">Node to start searching from</param>
        /// <param name="settingName">The element to look for</param>
        /// <param name="defaultValue">Returned if parsing wasn't successful</param>
        /// <returns></returns>
        public static T ParseEnumSetting<T>(XmlNode settingsNode, string settingName, T defaultValue = default(T))
        where T : struct, IConvertible
        {
            // settingName is an XPath expression relative to settingsNode; a missing node gives
            // defaultValue.
            var node = settingsNode.SelectSingleNode(settingName);

            if (node == null)
            {
                return defaultValue;
            }
            return ParseEnum(node.InnerText, defaultValue);
        }

        #region Resources
        public static string GetEnumResourceName(this Enum e, string resourceGroupIdentifier = null)
        {
            var type = e.GetType();

            // Check if there is a class level prefix
            var prefixes = type.GetCustomAttributes(typeof(ResourcePrefixAttribute), false) as ResourcePrefixAttribute[];
            var prefix = prefixes != null && prefixes.Any() ? prefixes[0].Prefix + prefixes[0].Separator : string.Empty;

            // Check for a resource value
            var memInfo = type.GetField(e.ToString());
            // A combined flags value formats as "A, B", which names no field, so it has no
            // ResourceAttribute and falls back to the prefix rule.
            var resourceAttrs = (memInfo == null ? new ResourceAttribute[0] : (ResourceAttribute[])memInfo.GetCustomAttributes(typeof(ResourceAttribute), false)).Where(b => Equals(resourceGroupIdentifier, b.ResourceLookupGroup)).ToArray();

            if (!resourceAttrs.Any())
            {
                // An explicit ResourceValue is used without the prefix. With neither a matching
                // attribute nor a prefix, the name is empty.
                return !string.IsNullOrWhiteSpace(prefix)
                    ? prefix + e.ToString()
                    : string.Empty;
            }

            return resourceAttrs[0].ResourceValue;
        }

        public static string GetResourceValue<T>(this Enum e, string resourceGroupIdentifier = null)
        {
            string resourceName = e.GetEnumResourceName(resourceGroupIdentifier);

            return ResourceHelper.GetResource(resourceName, false);
        }

        public static string GetResourceValue(this Enum e, string resourceGroupIdentifier = null)
        {
            string resourceName = e.GetEnumResourceName(resourceGroupIdentifier);

            return ResourceHelper.GetResource(resourceName, false);
        }

        public static IDictionary<TEnum, string> GetResourceValuesDictionary<TEnum>(string resourceGroupIdentifier = null)
        {
            // Enum members that share a value appear twice in Enum.GetValues, so repeated
            // values are dropped before building the dictionary.
            return Enum.GetValues(typeof(TEnum)).Cast<object>().Distinct().ToDictionary(element => (TEnum)element, element => ((Enum)element).GetResourceValue<TEnum>(resourceGroupIdentifier));
        }
        #endregion

        public static void AddToCommaDelimitedString(ref string list, Enum item)
        {
            // Writes the numeric value, not the name: appending 2 and then 5 to an empty string
            // gives "2,5".
            list += string.Format(CultureInfo.InvariantCulture, "{0}{1:D}", string.IsNullOrEmpty(list) ? "" : ",", item);
        }
    }
}
