using System.Windows;
using Arction.Wpf.Charting;

namespace Arction.Wpf.Charting.Views.ViewPie3D
{
    /// <summary>
	/// Event data for titles of pie series mouse move.
	/// </summary>
    public class SeriesTitleMouseMovedEventArgs : ChartEventArgs
    {
		/// <summary>
		/// Pie series.
		/// </summary>
        public PieSlice Series;
    }
}
