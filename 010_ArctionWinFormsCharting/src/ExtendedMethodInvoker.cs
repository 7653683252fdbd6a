using System;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from its callers: a chart event queued to be raised later, under the name the cursors of another
    /// build queue it by.
    /// </summary>
    internal class ExtendedMethodInvoker : A.ID
    {
        internal ExtendedMethodInvoker(Delegate handler, object[] arguments)
            : base(handler, arguments)
        {
        }

        internal object Invoke()
        {
            return A == null ? null : A.DynamicInvoke(C);
        }
    }
}
