using System;

namespace Arction.LightningChartUltimate.Internal
{
    /// <summary>
    /// Delegate with the arguments it is to be invoked with.
    /// </summary>
    internal class DelegateCall
    {
        /// <summary>
        /// Method and Arguments are kept together so the call can be made later.
        /// </summary>
        internal Delegate Method;
        internal object[] Arguments;

        internal DelegateCall(Delegate method, object[] arguments)
        {
            Method = method;
            Arguments = arguments;
        }
    }
}
