using System;
using System.Windows.Forms;

namespace App.TriangleEditors
{
    internal static class GeneratorHelpers
    {
        /// <summary>
        /// Licence check of the signal tools. The key verifier and its licence data are not part of the source,
        /// so no key is accepted: every key is reported unlicensed and handed back unchanged as the key to store.
        /// </summary>
        internal static bool ValidateLicense(object component, string licenseKey, out string usedKey)
        {
            usedKey = licenseKey;
            return false;
        }

        /// <summary>
        /// Calls each handler of the delegate with args; one that throws does not stop the rest and its exception is
        /// discarded. With threadInvoking, each call runs synchronously on the owner's UI thread.
        /// </summary>
        internal static void InvokeIfRequired(Control owner, bool threadInvoking, Delegate handlers, object[] args)
        {
            if (handlers == null)
                return;
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                try
                {
                    if (threadInvoking && owner.InvokeRequired)
                        owner.Invoke(handler, args);
                    else
                        handler.DynamicInvoke(args);
                }
                catch
                {
                }
            }
        }
    }
}
