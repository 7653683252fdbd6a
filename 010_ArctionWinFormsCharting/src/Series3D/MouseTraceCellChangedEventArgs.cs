using System.Windows.Forms;

using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Annotations;




namespace Arction.WinForms.Charting.Series3D
{
    /// <summary>
    /// Event argument used with <see cref="Series3D.SurfaceSeries3DBase.MouseTraceCellChanged"/> event.
    /// </summary>
    public class MouseTraceCellChangedEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Series.
        /// </summary>
        public SurfaceSeries3DBase Series;

        /// <summary>
        /// Data grid cell column.
        /// </summary>
        public int NewColumn;

        /// <summary>
        /// Data grid cell row.
        /// </summary>
        public int NewRow;
    }
}
