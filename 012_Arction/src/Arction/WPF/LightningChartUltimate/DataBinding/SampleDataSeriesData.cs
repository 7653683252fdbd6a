/*
 * Represents a series of plain double Y values that reports itself as a PointLineSeries and
 * implements ISeriesData on top of SeriesData<double>. Parent and YAxisIndex are stored in C and
 * B. While Parent is unset, collection-change events go to A.Add instead of the base handler.
 * AddRange inserts many values with a single notification.
 */
namespace Arction.WPF.LightningChartUltimate.DataBinding
{
    using System;
    using System.Collections.Specialized;

    using Arction.WPF.LightningChartUltimate.Annotations;

    using Color = System.Windows.Media.Color;

    public class SampleDataSeriesData : SeriesData<double>, ISeriesData
    {
        public SampleDataSeriesData()
        {
        }

        #region Implementation of ISeriesData

        public SeriesDataCollection Parent
        {
            get
            {
                return this.C;
            }
            set
            {
                this.C = value;
            }
        }

        public int YAxisIndex
        {
            get
            {
                return this.B;
            }
            set
            {
                this.B = value;
            }
        }

        public SeriesType Type
        {
            get
            {
                // Fixed value; setting nothing on the instance changes the reported type.
                return SeriesType.PointLineSeries;
            }
        }

        #endregion

        #region Overrides of SeriesData<double>

        /// <summary>
        /// With C null (no Parent), the event args are passed to A.Add and the base class is not
        /// told. Once Parent is set, events flow through base.OnCollectionChanged.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.C == null)
            {
                this.A.Add(e);
                return;
            }

            base.OnCollectionChanged(e);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Values go straight into Items, and the single Add event below carries the whole array.
        /// For {1, 2, 3} that is three inserts and one notification. An empty array still raises an
        /// event with no items, and a null array fails at yValues.Length.
        /// </summary>
        public void AddRange(double[] yValues)
        {
            int i_count = yValues.Length;

            var items = this.Items;
            for (int i = 0; i < i_count; i++)
            {
                items.Add(yValues[i]);
            }

            var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, yValues);
            this.OnCollectionChanged(e);
        }

        #endregion Methods
    }
}
