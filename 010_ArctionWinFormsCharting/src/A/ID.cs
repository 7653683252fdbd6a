using System;

namespace A
{
    /// <summary>
    /// A chart event queued to be raised later (written for this build from its uses): the handler (A) and its
    /// arguments (C).
    /// </summary>
    internal class ID
    {
        internal Delegate A;
        internal object[] C;

        internal ID(Delegate handler, object[] arguments)
        {
            A = handler;
            C = arguments;
        }
    }
}
