/*
 * Holds a major and a minor version number as two 16-bit integers.
 */
using System;


namespace A
{
    internal struct VersionInfo
    {
        public Int16 Major;

        public Int16 Minor;
    }
}
