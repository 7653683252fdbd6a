using System.Collections.Generic;
using EvtaTix.Resources;

namespace EvtaTix.Ascent.Common.Utility
{
    public static class ResourceHelper
    {
        /// <summary>
        /// Looks a text up by name in the application's string table (UniversalStrings). A name it
        /// lacks throws when throwIfMissing is set, and otherwise comes back as it was given.
        /// </summary>
        public static string GetResource(string resourceName, bool throwIfMissing)
        {
            string value = string.IsNullOrEmpty(resourceName) ? null : UniversalStrings.ResourceManager.GetString(resourceName, UniversalStrings.Culture);
            if (value == null && throwIfMissing)
            {
                throw new KeyNotFoundException("No string resource named " + resourceName);
            }
            return value ?? resourceName;
        }
    }
}
