namespace Arction.WPF.LightningChartUltimate.Views.ViewPolar
{
    using System.Collections.Generic;
    using Arction.WPF.LightningChartUltimate.SeriesPolar;

    /// <summary>
    /// Represents collection of <see cref="Arction.WPF.LightningChartUltimate.SeriesPolar.PointLineSeriesPolar">Arction.WPF.LightningChartUltimate.SeriesPolar.PointLineSeriesPolar</see> elements.
    /// </summary>
    public class PointLineSeriesPolarObservableCollection : GenericList<PointLineSeriesPolar>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.PointLineSeriesPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.PointLineSeriesPolarObservableCollection</see> class.
        /// </summary>
        public PointLineSeriesPolarObservableCollection()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.PointLineSeriesPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.PointLineSeriesPolarObservableCollection</see> class.
        /// </summary>
        /// <param name="list">Another <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.PointLineSeriesPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.PointLineSeriesPolarObservableCollection</see>.</param>
        public PointLineSeriesPolarObservableCollection(IList<PointLineSeriesPolar> list)
            : base(list)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.PointLineSeriesPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.PointLineSeriesPolarObservableCollection</see> class.
        /// </summary>
        /// <param name="owner">Owner object.</param>
        public PointLineSeriesPolarObservableCollection(IChartNode owner)
            : base(owner)
        {

        }

    }
}
