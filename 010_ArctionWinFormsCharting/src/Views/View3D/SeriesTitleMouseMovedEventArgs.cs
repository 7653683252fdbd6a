using Arction.WinForms.Charting.Series3D;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// Arguments of the series title mouse move events.
    /// </summary>
    public class SeriesTitleMouseMovedEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Series whose title the mouse moved over.
        /// </summary>
        public SeriesBase3D Series;

        /// <summary>
        /// Series is left null here; FireOnSeriesTitleMouseOvered fills it before raising the
        /// event.
        /// </summary>
        public SeriesTitleMouseMovedEventArgs()
        {
        }
    }
}
