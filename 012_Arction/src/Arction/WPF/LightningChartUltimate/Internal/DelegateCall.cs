/*
 * Pairs a delegate with the argument array meant for it; the constructor stores both references
 * and invokes nothing.
 */
using System;

namespace Arction.WPF.LightningChartUltimate.Internal
{
    internal class DelegateCall {
        internal global::System.Delegate Method;

        internal object[] Arguments;

        internal DelegateCall(global::System.Delegate method, object[] arguments)
        {
            this.Method = method;
            this.Arguments = arguments;
        }
    }
}
