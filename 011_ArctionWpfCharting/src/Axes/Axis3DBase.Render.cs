// Written from its callers (the chart's 3D axis drawing: 011's LightningChart.Axis3DDrawing.cs under readable names and 025's
// LightningChartUltimate.Axis3DDrawing.cs under letters): the axis' render caches, which part of it the mouse is over or drags, and
// its tick positions and labels. The letters are the same caches under 025's names.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.Wpf.Charting.Axes
{
    public partial class Axis3DBase
    {
        #region Mouse target (011's AxisUnit/AxisDraggingEdge, 025's j/k)

        /// <summary>The part of the axis being dragged.</summary>
        internal enum AxisUnit
        {
            None,
            ScaleOuter,
            ScaleOuterBeginning,
            ScaleOuterEnd
        }

        /// <summary>The part of the axis the mouse is over.</summary>
        internal enum AxisDraggingEdge
        {
            None,
            Outer,
            OuterBeginning,
            OuterEnd
        }

        /// <summary>025's names of the parts: C the axis, F the scale nib at the beginning, H the nib at the end.</summary>
        internal enum j
        {
            None,
            C,
            F,
            H
        }

        internal enum k
        {
            None,
            C,
            F,
            H
        }

        /// <summary>The part being dragged (from the drag state).</summary>
        internal AxisUnit m_mouseDragging
        {
            get
            {
                switch (_dragState)
                {
                    case AxisDrag3DState.Drag: return AxisUnit.ScaleOuter;
                    case AxisDrag3DState.DragScaleMinus: return AxisUnit.ScaleOuterBeginning;
                    case AxisDrag3DState.DragScalePlus: return AxisUnit.ScaleOuterEnd;
                    default: return AxisUnit.None;
                }
            }
        }

        /// <summary>The part under the mouse (from the latest pick).</summary>
        internal AxisDraggingEdge m_mouseDraggingEdge
        {
            get
            {
                switch (_mouseDown3DObj)
                {
                    case AxisMouseDown3DObject.Axis: return AxisDraggingEdge.Outer;
                    case AxisMouseDown3DObject.AxisScaleMinus: return AxisDraggingEdge.OuterBeginning;
                    case AxisMouseDown3DObject.AxisScalePlus: return AxisDraggingEdge.OuterEnd;
                    default: return AxisDraggingEdge.None;
                }
            }
        }

        internal j RH
        {
            get { return (j)(int)m_mouseDragging; }
        }

        internal k SH
        {
            get { return (k)(int)m_mouseDraggingEdge; }
        }

        /// <summary>The drag mode the view resets when it sets the axis idle.</summary>
        internal enum DragMode
        {
            None,
            Drag,
            ScaleBeginning,
            ScaleEnd
        }

        internal DragMode m_dmMouseDragMode
        {
            get
            {
                switch (_dragState)
                {
                    case AxisDrag3DState.Drag: return DragMode.Drag;
                    case AxisDrag3DState.DragScaleMinus: return DragMode.ScaleBeginning;
                    case AxisDrag3DState.DragScalePlus: return DragMode.ScaleEnd;
                    default: return DragMode.None;
                }
            }
            set
            {
                switch (value)
                {
                    case DragMode.Drag: _dragState = AxisDrag3DState.Drag; break;
                    case DragMode.ScaleBeginning: _dragState = AxisDrag3DState.DragScaleMinus; break;
                    case DragMode.ScaleEnd: _dragState = AxisDrag3DState.DragScalePlus; break;
                    default: _dragState = AxisDrag3DState.Idle; break;
                }
            }
        }

        internal ObjectMouseState m_omsMousestate
        {
            get { return m_mouseState; }
            set { m_mouseState = value; }
        }

        /// <summary>The axis' drawing is built again on the next draw.</summary>
        internal bool m_bRefreshData
        {
            get { return UpdateRender; }
            set { UpdateRender = value; }
        }

        /// <summary>The axis takes part in mouse interaction.</summary>
        internal bool m_bUserInteraction
        {
            get { return m_bMouseInteraction; }
        }

        #endregion

        #region Render caches

        /// <summary>The axis' drawing has to be built again (set whenever its range, style or dimensions change).</summary>
        internal bool m_dataCacheInvalidated
        {
            get { return UpdateRender; }
            set { UpdateRender = value; }
        }

        [NonSerialized] internal DrawData m_renderCache_drawAxis;
        [NonSerialized] internal DrawData m_renderCache_drawNib1;
        [NonSerialized] internal DrawData m_renderCache_drawNib2;
        [NonSerialized] internal DrawData m_renderCache_gridLines;
        [NonSerialized] internal DrawData m_renderCache_gridLinesMinor;
        [NonSerialized] internal BatchTextDrawItem m_renderCache_title;
        [NonSerialized] internal BatchTextDrawItem m_renderCache_units;
        [NonSerialized] internal List<BatchTextDrawItem> m_renderCache_titleShadow;
        [NonSerialized] internal List<BatchTextDrawItem> m_renderCache_unitsShadow;
        [NonSerialized] internal List<BatchTextDrawItem> m_renderCache_drawPositions = new List<BatchTextDrawItem>();
        [NonSerialized] internal double[] m_renderCache_AxisPoints;
        [NonSerialized] internal double[] m_renderCache_gridPoints;
        [NonSerialized] internal int m_renderCache_axisLabelsMaxRotatedHeight;
        [NonSerialized] internal BoundingBox m_renderCache_boundingBox;
        [NonSerialized] internal BoundingBox m_renderCache_boundingBoxPicking;
        [NonSerialized] internal BoundingBox m_renderCache_boundingBoxNib1;
        [NonSerialized] internal BoundingBox m_renderCache_boundingBoxNib2;
        [NonSerialized] internal Plane m_renderCache_gridClipPlane;

        // 025's letters for the same caches.
        internal bool VG { get { return m_dataCacheInvalidated; } set { m_dataCacheInvalidated = value; } }
        internal DrawData RG { get { return m_renderCache_drawAxis; } set { m_renderCache_drawAxis = value; } }
        internal DrawData PG { get { return m_renderCache_drawNib1; } set { m_renderCache_drawNib1 = value; } }
        internal DrawData QG { get { return m_renderCache_drawNib2; } set { m_renderCache_drawNib2 = value; } }
        internal ref DrawData SG { get { return ref m_renderCache_gridLines; } }
        internal ref DrawData TG { get { return ref m_renderCache_gridLinesMinor; } }
        internal BatchTextDrawItem YG { get { return m_renderCache_title; } set { m_renderCache_title = value; } }
        internal BatchTextDrawItem ZG { get { return m_renderCache_units; } set { m_renderCache_units = value; } }
        internal List<BatchTextDrawItem> AH { get { return m_renderCache_titleShadow; } set { m_renderCache_titleShadow = value; } }
        internal List<BatchTextDrawItem> BH { get { return m_renderCache_unitsShadow; } set { m_renderCache_unitsShadow = value; } }
        internal List<BatchTextDrawItem> UG { get { return m_renderCache_drawPositions; } }
        internal double[] WF { get { return m_renderCache_AxisPoints; } set { m_renderCache_AxisPoints = value; } }
        internal double[] XG { get { return m_renderCache_gridPoints; } set { m_renderCache_gridPoints = value; } }
        internal int RF { get { return m_renderCache_axisLabelsMaxRotatedHeight; } set { m_renderCache_axisLabelsMaxRotatedHeight = value; } }
        internal BoundingBox FH { get { return m_renderCache_boundingBox; } set { m_renderCache_boundingBox = value; } }
        internal BoundingBox IH { get { return m_renderCache_boundingBoxPicking; } set { m_renderCache_boundingBoxPicking = value; } }
        internal BoundingBox GH { get { return m_renderCache_boundingBoxNib1; } set { m_renderCache_boundingBoxNib1 = value; } }
        internal BoundingBox HH { get { return m_renderCache_boundingBoxNib2; } set { m_renderCache_boundingBoxNib2 = value; } }
        internal Plane PH { get { return m_renderCache_gridClipPlane; } set { m_renderCache_gridClipPlane = value; } }

        /// <summary>The font and colour the labels were last drawn with.</summary>
        [NonSerialized] internal SharedFont m_fontCache;
        internal ColorRD m_fontColorCache
        {
            get { return m_labelsFontColor; }
        }

        /// <summary>The axis and label colours as shown to the user; the theme code sets them together with
        /// m_axisColor and m_labelsFontColor.</summary>
        internal System.Windows.Media.Color m_axisColorUI;
        internal System.Windows.Media.Color m_labelsFontColorUI;

        /// <summary>The axis line colour.</summary>
        internal System.Drawing.Color m_color
        {
            get { return m_axisColor; }
        }

        #endregion

        #region Custom ticks

        /// <summary>The custom ticks are sorted again before they are drawn.</summary>
        [NonSerialized] internal bool m_bInvalidateCustomTickCache = true;

        /// <summary>The custom ticks sorted by value (025's AG).</summary>
        internal IList<CustomAxisTick> m_CustomTicks
        {
            get { return ZC; }
        }

        internal IList<CustomAxisTick> AG
        {
            get { return ZC; }
        }

        /// <summary>Sorts the custom ticks by value for drawing.</summary>
        internal void InitCustomGridLinesCollection()
        {
            if (m_listCustomAxisTicks != null)
                ITB();
            else
                ZC.Clear();
            m_bInvalidateCustomTickCache = false;
        }

        /// <summary>The custom tick's text at the value (null when no visible custom tick has that value).</summary>
        internal string GetCustomLabel(double value)
        {
            if (!m_bCustomTicksEnabled)
                return null;
            foreach (CustomAxisTick tick in ZC)
            {
                if (tick != null && tick.m_bVisible && tick.m_dValue == value)
                    return tick.m_strText;
            }
            return null;
        }

        internal string RLC(double value)
        {
            return GetCustomLabel(value);
        }

        #endregion

        #region Tick positions and labels

        /// <summary>Prepares the axis for a layout of the view (its axis references and mouse state stay).</summary>
        internal void PrepareLayout(Arction.Wpf.Charting.Views.View3D.View3D view)
        {
            if (view != null && (F == null || H == null))
                TDC(view);
        }

        /// <summary>The value's position along the axis, for an axis of the given length centred on 0.</summary>
        internal float ValueToCoordinate(double value, double axisLength)
        {
            return EMC(value, (float)axisLength);
        }

        /// <summary>
        /// Major tick values with a division that keeps about 60 pixels between labels on the axis' screen length;
        /// the number format that tells them apart is returned too.
        /// </summary>
        internal double[] CalculateAutoDivSpacing3D(Vector2 start, Vector2 end, out string format)
        {
            double range = m_dMaximum - m_dMinimum;
            float pixels = (end - start).Length();
            int count = Math.Max(1, (int)(pixels / 60f));
            double division = 0;
            format = "0";
            GTB(range / count, ref format, ref division);
            return LinearTicks(division);
        }

        internal double[] GMC(Vector2 start, Vector2 end, out string format)
        {
            return CalculateAutoDivSpacing3D(start, end, out format);
        }

        /// <summary>The widest of the labels at the range ends (measured to space the labels).</summary>
        internal string CalculateLargestTickText()
        {
            string minText = FormatAxisValue(m_dMinimum, m_strLabelsTimeFormat, m_strLabelsNumberFormat);
            string maxText = FormatAxisValue(m_dMaximum, m_strLabelsTimeFormat, m_strLabelsNumberFormat);
            return (maxText ?? "").Length >= (minText ?? "").Length ? maxText : minText;
        }

        internal string FMC()
        {
            return CalculateLargestTickText();
        }

        /// <summary>Major tick values of a logarithmic axis (the powers of its base in the range).</summary>
        internal double[] CalculateLogDivSpacing()
        {
            return GetMajorDivLocations();
        }

        internal double[] GLC()
        {
            return CalculateLogDivSpacing();
        }

        /// <summary>Major tick values between minimum and maximum with the axis' division count.</summary>
        internal double[] CalculateLinearDivSpacing(double minimum, double maximum, int pixels)
        {
            int count = Math.Max(1, m_iMajorDivCount);
            double[] values = new double[count + 1];
            double step = (maximum - minimum) / count;
            for (int i = 0; i <= count; i++)
                values[i] = minimum + i * step;
            values[count] = maximum;
            return values;
        }

        internal double[] FLC(double minimum, double maximum, int pixels)
        {
            return CalculateLinearDivSpacing(minimum, maximum, pixels);
        }

        /// <summary>A nice division for the step and the number format that suits it.</summary>
        internal void CalculateNicedMinorDiv(double step, ref string format, ref double division, double unused)
        {
            GTB(step, ref format, ref division);
        }

        internal void KLC(double step, ref string format, ref double division)
        {
            GTB(step, ref format, ref division);
        }

        /// <summary>The value formatted with the time or number format (the flag asks for the axis' own settings).</summary>
        internal string FormatAxisValue(double value, string timeFormat, string numberFormat, bool useAxisSettings)
        {
            return FormatAxisValue(value, timeFormat, numberFormat);
        }

        private double[] LinearTicks(double division)
        {
            List<double> values = new List<double>();
            double low = Math.Min(m_dMinimum, m_dMaximum);
            double high = Math.Max(m_dMinimum, m_dMaximum);
            if (division > 0 && !double.IsInfinity(division) && !double.IsNaN(division))
            {
                double first = Math.Ceiling(low / division) * division;
                for (double value = first; value <= high + division * 1e-9 && values.Count < 10000; value += division)
                    values.Add(value);
            }
            if (values.Count == 0)
            {
                values.Add(low);
                values.Add(high);
            }
            return values.ToArray();
        }

        #endregion
    }
}
