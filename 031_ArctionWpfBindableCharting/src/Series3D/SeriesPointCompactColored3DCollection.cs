/*
 * Holds colored points for a PointLineSeries3D. On each collection change it copies the current
 * item count into the series held by changedObject before the base handler processes the event.
 */
using System.Collections.Specialized;
using System.Windows;
using System.ComponentModel.Design;

namespace Arction.Wpf.BindableCharting.Series3D
{
    /// <summary>
    /// Represents 3D points of line and scatter-series.
    /// </summary>
    public class SeriesPointCompactColored3DCollection : ChildObjectCollection<SeriesPointCompactColored3D>
    {
        public SeriesPointCompactColored3DCollection()
        {
            ChangeFlags = 32u;
        }
        #region Collection_CollectionChanged

        internal override void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var series = this.changedObject.Target as PointLineSeries3D;
            // PointCount is updated first so that it already equals Count when the base change
            // handling runs.
            series.PointCount = Count;
            base.Collection_CollectionChanged(sender, e);
        }

        #endregion
    }
}
