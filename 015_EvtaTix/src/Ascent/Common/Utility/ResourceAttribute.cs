/*
 * Attaches a resource value to an enum field, optionally tied to a lookup group; a field may carry
 * several, and GetEnumResourceName picks the first whose group equals the requested identifier.
 */
using System;

namespace EvtaTix.Ascent.Common.Utility
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class ResourceAttribute : Attribute
    {
        public ResourceAttribute(string value)
        {
            ResourceValue = value;
            ResourceLookupGroup = null;
        }

        public ResourceAttribute(
            string value,
            string resourceLookupGroup)
        {
            ResourceValue = value;
            ResourceLookupGroup = resourceLookupGroup;
        }

        public string ResourceValue { get; protected set; }
        public object ResourceLookupGroup { get; protected set; }
    }
}
