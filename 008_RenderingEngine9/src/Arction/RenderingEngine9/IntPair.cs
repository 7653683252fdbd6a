/*
 * Holds two mutable 32-bit integers as a reference-type pair.
 */
using System;

namespace Arction.RenderingEngine9
{
    class IntPair
    {
        internal Int32 First;
        internal Int32 Second;
    }
}
