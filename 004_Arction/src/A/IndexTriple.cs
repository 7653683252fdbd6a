/*
 * Bundles three Int32 indices into one value type with public fields.
 */
using System;

namespace A
{
    internal struct IndexTriple
    {
        public Int32 Index0;
        public Int32 Index1;
        public Int32 Index2;
    }
}
