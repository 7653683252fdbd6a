/*
 * Describes one thread's slice of an array: the first index to process and how many elements
 * follow it.
 */
using System;
using System.ComponentModel;

namespace Licensing
{
    [Description("Array process info for a thread")]
    struct ArrayProcessInfo
    {
        [Description("Start array index")]
        internal int StartIndex;
        [Description("Count to process within the array")]
        internal int Count;
    }
}
