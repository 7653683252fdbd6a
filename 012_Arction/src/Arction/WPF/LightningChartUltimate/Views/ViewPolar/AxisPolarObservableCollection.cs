namespace Arction.WPF.LightningChartUltimate.Views.ViewPolar
{
    using System.Collections.Generic;
    using Arction.WPF.LightningChartUltimate.Axes;

    /// <summary>
    /// Represents collection of <see cref="Arction.WPF.LightningChartUltimate.Axes.AxisPolar">Arction.WPF.LightningChartUltimate.Axes.AxisPolar</see> elements.
    /// </summary>
    public class AxisPolarObservableCollection : GenericList<AxisPolar>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.AxisPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.AxisPolarObservableCollection</see> class.
        /// </summary>
        public AxisPolarObservableCollection()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.AxisPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.AxisPolarObservableCollection</see> class.
        /// </summary>
        /// <param name="list">Another <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.AxisPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.AxisPolarObservableCollection</see>.</param>
        public AxisPolarObservableCollection(IList<AxisPolar> list)
            : base(list)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.AxisPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.AxisPolarObservableCollection</see> class.
        /// </summary>
        /// <param name="owner">Owner object.</param>
        public AxisPolarObservableCollection(IChartNode owner)
            : base(owner)
        {

        }

    }
}
