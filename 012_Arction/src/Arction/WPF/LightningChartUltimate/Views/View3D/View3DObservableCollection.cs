using System.Collections.Generic;

using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Text;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Instruments;
using Arction.WPF.LightningChartUltimate.Series3D;
using Arction.WPF.LightningChartUltimate.TextBased;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimate.Markers3D;

namespace Arction.WPF.LightningChartUltimate.Views.View3D
{
    /// <summary>
    /// WaterfallSeries3D observable collection.
    /// </summary>
    public class WaterfallSeries3DObservableCollection : GenericList<Series3D.WaterfallSeries3D>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public WaterfallSeries3DObservableCollection()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="list">Input items.</param>
        public WaterfallSeries3DObservableCollection(IList<Series3D.WaterfallSeries3D> list)
            : base(list)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner node.</param>
        public WaterfallSeries3DObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// SurfaceMeshSeries3D observable collection.
    /// </summary>
    public class SurfaceMeshSeries3DObservableCollection : GenericList<Series3D.SurfaceMeshSeries3D>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public SurfaceMeshSeries3DObservableCollection()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="list">Input items.</param>
        public SurfaceMeshSeries3DObservableCollection(IList<Series3D.SurfaceMeshSeries3D> list)
            : base(list)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner node.</param>
        public SurfaceMeshSeries3DObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// SurfaceGridSeries3D observable collection.
    /// </summary>
    public class SurfaceGridSeries3DObservableCollection : GenericList<Series3D.SurfaceGridSeries3D>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public SurfaceGridSeries3DObservableCollection()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="list">Input items.</param>
        public SurfaceGridSeries3DObservableCollection(IList<Series3D.SurfaceGridSeries3D> list)
            : base(list)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner node.</param>
        public SurfaceGridSeries3DObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// PointLineSeries3D observable collection.
    /// </summary>
    public class PointLineSeries3DObservableCollection : GenericList<Series3D.PointLineSeries3D>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PointLineSeries3DObservableCollection()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="list">Input items.</param>
        public PointLineSeries3DObservableCollection(IList<Series3D.PointLineSeries3D> list)
            : base(list)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner node.</param>
        public PointLineSeries3DObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// BarSeries3D observable collection.
    /// </summary>
    public class BarSeries3DObservableCollection : GenericList<Series3D.BarSeries3D>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public BarSeries3DObservableCollection()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="list">Input items.</param>
        public BarSeries3DObservableCollection(IList<Series3D.BarSeries3D> list)
            : base(list)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner node.</param>
        public BarSeries3DObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// MeshModel observable collection.
    /// </summary>
    public class MeshModelObservableCollection : GenericList<MeshModel>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public MeshModelObservableCollection()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="list">Input items.</param>
        public MeshModelObservableCollection(IList<MeshModel> list)
            : base(list)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner node.</param>
        public MeshModelObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// Rectangle3D observable collection.
    /// </summary>
    public class Rectangle3DObservableCollection : GenericList<Rectangle3D>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Rectangle3DObservableCollection()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="list">Input items.</param>
        public Rectangle3DObservableCollection(IList<Rectangle3D> list)
            : base(list)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner node.</param>
        public Rectangle3DObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// Annotation3D observable collection.
    /// </summary>
    public class Annotation3DObservableCollection : GenericList<Annotations.Annotation3D>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Annotation3DObservableCollection()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="list">Input items.</param>
        public Annotation3DObservableCollection(IList<Annotations.Annotation3D> list)
            : base(list)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner node.</param>
        public Annotation3DObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// Polygon3D observable collection.
    /// </summary>
    public class Polygon3DObservableCollection : GenericList<Polygon3D>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Polygon3DObservableCollection()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="list">Input items.</param>
        public Polygon3DObservableCollection(IList<Polygon3D> list)
            : base(list)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner node.</param>
        public Polygon3DObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }

    /// <summary>
    /// Light3D observable collection.
    /// </summary>
    public class Light3DObservableCollection : GenericList<Light3D>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Light3DObservableCollection()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="list">Input items.</param>
        public Light3DObservableCollection(IList<Light3D> list)
            : base(list)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner node.</param>
        public Light3DObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }
}
