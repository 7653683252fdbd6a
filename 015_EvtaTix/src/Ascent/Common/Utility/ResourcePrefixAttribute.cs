/*
 * Gives an enum a resource-name prefix; GetEnumResourceName joins Prefix, Separator and member
 * name, so "Color" yields "Color_Red".
 */
using System;

namespace EvtaTix.Ascent.Common.Utility
{
    [AttributeUsage(AttributeTargets.Enum)]
    public class ResourcePrefixAttribute : Attribute
    {
        public ResourcePrefixAttribute(string prefix)
        {
            Prefix = prefix;
            Separator = "_";
        }

        public string Prefix { get; protected set; }
        public string Separator { get; set; }
    }
}
