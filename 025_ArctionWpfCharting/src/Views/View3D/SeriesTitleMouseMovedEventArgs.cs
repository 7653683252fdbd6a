using Arction.RenderingDefinitions;


using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Views.ViewXY;

using System.Windows;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Series3D;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    /// Event arguments used with series title mouse move events.
    /// </summary>
    public class SeriesTitleMouseMovedEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Series whose title the mouse pointer moved over.
        /// </summary>
        public Series3D.SeriesBase3D Series;
    }

}
