namespace Arction.WPF.LightningChartUltimate.Views.ViewPolar
{
    using System.Collections.Generic;
    using Arction.WPF.LightningChartUltimate.EventMarkers;

    /// <summary>
    /// Represents collection of <see cref="Arction.WPF.LightningChartUltimate.EventMarkers.PolarEventMarker">Arction.WPF.LightningChartUltimate.EventMarkers.PolarEventMarker</see> elements.
    /// </summary>
    /// 
    public class PolarEventMarkerObservableCollection : GenericList<PolarEventMarker>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.PolarEventMarkerObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.PolarEventMarkerObservableCollection</see> class.
        /// </summary>
        public PolarEventMarkerObservableCollection()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.PolarEventMarkerObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.PolarEventMarkerObservableCollection</see> class.
        /// </summary>
        /// <param name="list">Another <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.PolarEventMarkerObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.PolarEventMarkerObservableCollection</see>.</param>
        public PolarEventMarkerObservableCollection(IList<PolarEventMarker> list)
            : base(list)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.PolarEventMarkerObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.PolarEventMarkerObservableCollection</see> class.
        /// </summary>
        /// <param name="owner">Owner object.</param>
        public PolarEventMarkerObservableCollection(IChartNode owner)
            : base(owner)
        {

        }

    }
}
