/*
 * Event data carrying an HTTP status code that stays NotFound unless set otherwise.
 */
using System.Net;

namespace Arction.Wpf.SemibindableCharting.Maps
{
    public class TileFetchFailedEventArgs : ChartEventArgs
    {
        public HttpStatusCode httpStatusCode = HttpStatusCode.NotFound;
    }
}
