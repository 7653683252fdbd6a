// Written for this build from its callers (the 3D bar series keeps one per bar and per label): no file of the tree
// declares it.
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Titles;
using SharpDX;

namespace Arction.WinForms.Charting.Series3D
{
    /// <summary>
    /// What the 3D bar series draws for one item (a bar, its value label or the series title): the shape's draw
    /// data and transformations, its bounding box for the mouse, and the text of a label.
    /// </summary>
    internal class DrawData3D
    {
        internal BarSeries3D m_series;
        internal BarDrawItemType3D m_drawType;

        /// <summary>Index of the bar value the item belongs to (-1 for the series title).</summary>
        internal int m_iValueIndex = -1;

        /// <summary>Draw data of the bar's shape.</summary>
        internal DrawData m_dx10Layer;

        /// <summary>Scaling of the shape, and its translation to the bar's place.</summary>
        internal Matrix m_localTransformation = Matrix.Identity;
        internal Matrix m_positionTransformation = Matrix.Identity;

        /// <summary>Box of the item in world coordinates (a point for labels and titles).</summary>
        internal BoundingBox m_boundingBox;

        /// <summary>The title drawn for the item (series title items).</summary>
        internal SeriesTitle3DBar m_display;

        /// <summary>Text of a value label, and whether it is drawn with its shadow.</summary>
        internal string m_stringToRender;
        internal bool m_bSameRender;

        internal DrawData3D(BarSeries3D series, BarDrawItemType3D drawType)
            : this(series, drawType, -1)
        {
        }

        internal DrawData3D(BarSeries3D series, BarDrawItemType3D drawType, int valueIndex)
        {
            m_series = series;
            m_drawType = drawType;
            m_iValueIndex = valueIndex;
        }
    }
}
