using System;
using System.Collections.Generic;
using System.Linq;

namespace BRANELOR.Cyrarex.Util
{
    public static class EnumHelper
    {
        public static IEnumerable<T> GetEnumValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// The name of the enum member, as written in files.
        /// </summary>
        public static string GetEnumEntryAsString(Enum value)
        {
            return Enum.GetName(value.GetType(), value) ?? value.ToString();
        }
    }
}
