/*
 * Waits for the delay and returns quietly on cancellation instead of throwing, so the polling
 * loops simply end.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace norlenia
{
    public class CaltatraHelper
    {
        public static async Task Delay(TimeSpan delay, CancellationToken cancellationToken)
        {
            try
            {
                await Task.Delay(delay, cancellationToken);
            }
            catch (OperationCanceledException) { return; }
        }
    }
}
