namespace Arction.WPF.LightningChartUltimate.Views.ViewPolar
{
    using System.Collections.Generic;
    using Arction.WPF.LightningChartUltimate.SeriesPolar;

    /// <summary>
    /// Represents collection of <see cref="Arction.WPF.LightningChartUltimate.SeriesPolar.AreaSeriesPolar">Arction.WPF.LightningChartUltimate.SeriesPolar.AreaSeriesPolar</see> elements.
    /// </summary>
    public class AreaSeriesPolarObservableCollection : GenericList<AreaSeriesPolar>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.AreaSeriesPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.AreaSeriesPolarObservableCollection</see> class.
        /// </summary>
        public AreaSeriesPolarObservableCollection()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.AreaSeriesPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.AreaSeriesPolarObservableCollection</see> class.
        /// </summary>
        /// <param name="list">Another <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.AreaSeriesPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.AreaSeriesPolarObservableCollection</see>.</param>
        public AreaSeriesPolarObservableCollection(IList<AreaSeriesPolar> list)
            : base(list)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.AreaSeriesPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.AreaSeriesPolarObservableCollection</see> class.
        /// </summary>
        /// <param name="owner">Owner object.</param>
        public AreaSeriesPolarObservableCollection(IChartNode owner)
            : base(owner)
        {

        }

    }
}
