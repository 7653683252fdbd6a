namespace Arction.WPF.LightningChartUltimate.Views.ViewPolar
{
    using System.Collections.Generic;
    using Arction.WPF.LightningChartUltimate.Annotations;

    /// <summary>
    /// Represents collection of <see cref="Arction.WPF.LightningChartUltimate.Annotations.AnnotationPolar">Arction.WPF.LightningChartUltimate.Annotations.AnnotationPolar</see> elements.
    /// </summary>
    public class AnnotationPolarObservableCollection : GenericList<AnnotationPolar>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.AnnotationPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.AnnotationPolarObservableCollection</see> class.
        /// </summary>
        public AnnotationPolarObservableCollection()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.AnnotationPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.AnnotationPolarObservableCollection</see> class.
        /// </summary>
        /// <param name="list">Another <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.AnnotationPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.AnnotationPolarObservableCollection</see>.</param>
        public AnnotationPolarObservableCollection(IList<AnnotationPolar> list)
            : base(list)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.LightningChartUltimate.Views.ViewPolar.AnnotationPolarObservableCollection">Arction.WPF.LightningChartUltimate.Views.ViewPolar.AnnotationPolarObservableCollection</see> class.
        /// </summary>
        /// <param name="owner">Owner object.</param>
        public AnnotationPolarObservableCollection(IChartNode owner)
            : base(owner)
        {

        }

    }
}
