using Arction.WPF.LightningChartUltimate.Annotations;



namespace Arction.WPF.LightningChartUltimate.Views.ViewPie3D
{
    /// <summary>
    /// Generic observable collection used to contain <see cref="PieSlice"/> class objects.
    /// </summary>
    public class PieSliceObservableCollection : GenericList<PieSlice>
    {
        /// <summary>
        /// Creates the collection with no owner. Added slices are not linked to a chart until an
        /// owner is assigned.
        /// </summary>
        public PieSliceObservableCollection() { }

        /// <summary>
        /// Starts the collection with the items of the given list.
        /// </summary>
        public PieSliceObservableCollection(System.Collections.Generic.IList<PieSlice> list)
            : base(list) { }

        /// <summary>
        /// The owner passed here lets collection changes be reported to the chart node that holds
        /// this collection.
        /// </summary>
        public PieSliceObservableCollection(IChartNode owner)
            : base(owner) { }
    }


    /// <summary>
    /// A collection of annotations.
    /// </summary>
    public class Annotation3DPieObservableCollection : GenericList<Annotation3DPie>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public Annotation3DPieObservableCollection() { }
        /// <summary>
        /// Constructor with initialization.
        /// </summary>
        /// <param name="list">initialization collection.</param>
        public Annotation3DPieObservableCollection(System.Collections.Generic.IList<Annotation3DPie> list)
            : base(list) { }
        /// <summary>
        /// Constructor with owner initialization.
        /// </summary>
        /// <param name="owner">owner chart object.</param>
        public Annotation3DPieObservableCollection(IChartNode owner)
            : base(owner) { }
    }
}
