using System;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Raising a legend box event, as another build's legend boxes do it (written for this build from those
    /// callers): the handler is called with the sender and arguments; true tells that a handler was there.
    /// </summary>
    internal static class Conv
    {
        internal static bool FireEventReturnBool(Delegate handler, object sender, EventArgs args)
        {
            if (handler == null)
                return false;
            handler.DynamicInvoke(sender, args);
            return true;
        }
    }
}
