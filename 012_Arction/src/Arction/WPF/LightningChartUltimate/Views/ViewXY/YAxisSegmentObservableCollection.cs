using System;
using System.Collections;
using System.Collections.Generic;
using Arction.WPF.LightningChartUltimate.ChartObservableCollections;
using Arction.WPF.LightningChartUltimate.Data;
using Arction.WPF.LightningChartUltimate.Updates;

namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
    /// <summary>
    /// Object collection for YAxisSegment objects. This class extends the GenericList.
    /// </summary>
    public class YAxisSegmentObservableCollection : GenericList<YAxisSegment>
    {
        /// <summary>
        /// YAxisSegmentObservableCollection constructor
        /// </summary>
        public YAxisSegmentObservableCollection()
        {
        }

        /// <summary>
        /// YAxisSegmentObservableCollection constructor
        /// </summary>
        /// <param name="list">
        /// List to use.
        /// </param>
        public YAxisSegmentObservableCollection(IList<YAxisSegment> list)
            : base(list)
        {
        }

        /// <summary>
        /// YAxisSegmentObservableCollection constructor
        /// </summary>
        /// <param name="owner">
        /// Owner.
        /// </param>
        public YAxisSegmentObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }
}
