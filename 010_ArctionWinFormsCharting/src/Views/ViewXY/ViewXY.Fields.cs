using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.View3D;
using A;
using SharpDX;
using Color = System.Drawing.Color;
using RectangleF = System.Drawing.RectangleF;
using Plane = SharpDX.Plane;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// The view's state that its partial files use and the tree declares nowhere (beside the field block of 004's
    /// ViewXY.cs), written for this build from their uses.
    /// </summary>
    public partial class ViewXY
    {
        internal AxisX OU;
        internal AxisY NU;
        internal bool m_bAutoSpaceLegendBoxes;
        internal bool QU;
        internal Arction.WinForms.Charting.Maps.MapItem[][] FU;
        internal bool TT;
        internal bool PU;
        internal bool UT;
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> RT;
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> QT;
        internal bool VT;
        internal List<PersistentSeriesRenderingLayerBase> BU;
        internal System.Collections.Generic.Stack<System.Collections.Generic.List<Arction.WinForms.Charting.Views.ViewXY.RangeChangeInfo>> XT;
        internal SeriesBaseXY IU;
        internal GraphSegmentInfo WT;
        internal List<BatchTextDrawItem> m_batchToolTipDrawItems;
        internal List<BatchTextDrawItem> m_dateTimeInteractiveTextTickLabels;
        internal List<BatchTextDrawItem> m_textTickLabels;
        internal List<BatchTextDrawItem> m_batchBarDrawItems;
        internal List<BatchTextDrawItem> m_batchUserCustomDrawItems;
        internal bool m_cancelRectangleZooming;
        internal bool CU;
        internal RB m_freeDrawDataReason;
        internal int m_iCountVisibleYLayoutSegments;
        internal GraphSegmentInfo m_graphSegmentList;
        internal int m_iAnnotationsCountQuick;
        internal int m_iSeriesCountTicks;
        internal int m_iCursorsCount;
        internal int m_iYaxisMarkersCount;
        internal int YT;
        internal PointFloat JU;
        internal PointFloat KU;
        internal PointFloat LU;
        internal PointFloat MU;
        internal UpdateNotifications m_updateNotifications;
        internal bool m_bZoomOutNotifyAllViews;
        /// <summary>The item pressed (the view's m_mouseDownItem) under the name the series walk of the move reads.</summary>
        internal object m_objectMouseDown { get { return m_mouseDownItem; } }
    }
}
