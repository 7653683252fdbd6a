namespace Arction.WPF.LightningChartUltimate.Views.ViewPolar
{
    using System.Collections.Generic;
    using Arction.WPF.LightningChartUltimate.SeriesPolar;

    /// <summary>
    /// Represents collection of <see cref="Arction.WPF.LightningChartUltimate.SeriesPolar.Sector">Arction.WPF.LightningChartUltimate.SeriesPolar.Sector</see> elements.
    /// </summary>
    /// 
    public class SectorObservableCollection : GenericList<Sector>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.SectorObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.SectorObservableCollection</see> class.
        /// </summary>
        public SectorObservableCollection()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.SectorObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.SectorObservableCollection</see> class.
        /// </summary>
        /// <param name="list">Another <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.SectorObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.SectorObservableCollection</see>.</param>
        public SectorObservableCollection(IList<Sector> list)
            : base(list)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.SectorObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.SectorObservableCollection</see> class.
        /// </summary>
        /// <param name="owner">Owner object.</param>
        public SectorObservableCollection(IChartNode owner)
            : base(owner)
        {

        }
    }
}
