using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Attribute records of map items, written for this build from CategoricalValuesForm, which lists them: a
    /// record (DK) holds the field names (A) and the item's value of each field, in the same order (C).
    /// </summary>
    internal class HK
    {
        internal class DK
        {
            internal List<string> A = new List<string>();
            internal List<string> C = new List<string>();
        }
    }
}
