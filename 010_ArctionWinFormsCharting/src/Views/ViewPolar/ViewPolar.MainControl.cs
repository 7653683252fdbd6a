// Written for this build from its callers: what the main control's polar frame, legend box and touch handling
// (LightningChartUltimate.PieLegendItemAndPolarFrame.cs, .PolarSectorsMarkersAnnotations.cs, .SmithFrameAndRoundLegend.cs, .TouchAndCapture.cs, LightningChartUltimate.cs) read of the polar view under their names.
// The view's series, axes and layout are forwarded; the other build's frame steps set the axes' angles and clip shapes
// (the layout for the graph area, the touch pan and the frame's end steps are ViewRoundBase's, shared with Smith).
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesPolar;

namespace Arction.WinForms.Charting.Views.ViewPolar
{
    public partial class ViewPolar
    {
        /// <summary>The axis texts the frame gathers, the mouse items it lists, the item under the mouse.</summary>
        internal List<BatchTextDrawItem> m_axisTextItems = new List<BatchTextDrawItem>();
        internal List<object> m_mouseItems = new List<object>();

        internal MouseItemHandle m_mouseOverTracker
        {
            get { return FS; }
        }

        /// <summary>The view's angle directions to invert (none by default).</summary>
        internal InvertAngleDirections InvertAngleDirection;

        /// <summary>The amplitude axes' bounds the frame keeps over drawing.</summary>
        private RectangleF m_amplitudeAxisBoundaries;

        internal List<SeriesBasePolar> GetPolarSeries()
        {
            return HPD();
        }

        /// <summary>The series assigned to the axis.</summary>
        internal List<SeriesBasePolar> IPD(AxisPolar axis)
        {
            int index = m_rgYAxis != null ? m_rgYAxis.IndexOf(axis) : -1;
            return HPD().FindAll(series => series.AssignPolarAxisIndex == index);
        }

        /// <summary>Lays the view out for the chart's size (the legend layout EPD makes).</summary>
        internal A.BE UpdateGraphForResize(float scale, LightningChartUltimate.CC measureText)
        {
            return EPD(scale, measureText);
        }

        internal RectangleF GetAmplitudeAxisBoundaries()
        {
            return m_amplitudeAxisBoundaries;
        }

        internal void SetAmplitudeAxisBoundaries(RectangleF bounds)
        {
            m_amplitudeAxisBoundaries = bounds;
        }

        /// <summary>The angle range is not linked to the view in this build.</summary>
        internal bool IsAngleRangeLinkedToView()
        {
            // This build's polar view has no angle range of its own to link: its axes span the whole circle.
            return false;
        }

        /// <summary>
        /// Clip draw data of an axis' area: its circle (insideGraph), the ring between its inner circle and its circle
        /// (insideGraph and innerCircle), or its inner circle alone (innerCircle), at its drawing centre.
        /// </summary>
        internal DrawData GetAmplitudeAxisClipDrawData(AxisPolar axis, bool insideGraph, bool innerCircle)
        {
            if (axis == null)
            {
                return null;
            }
            double outerRadius = axis.m_drawDiam / 2.0;
            double innerRadius = outerRadius * axis.m_innerCircleRadiusPercentage / 100.0;
            double radius = insideGraph ? outerRadius : innerRadius;
            double thickness = (insideGraph && innerCircle) ? outerRadius - innerRadius : radius;
            return MakeCircleClipDrawData(axis.DrawCenter, radius, thickness);
        }

        internal DrawData WOD(AxisPolar axis, bool insideGraph, bool innerCircle)
        {
            return GetAmplitudeAxisClipDrawData(axis, insideGraph, innerCircle);
        }

        internal void SetLC(LightningChartUltimate chart)
        {
            YEC(chart);
        }

        internal bool SetOwner(LightningChartUltimate chart)
        {
            return YEC(chart);
        }

        /// <summary>A polar view set to the chart gets its default axis when it has none.</summary>
        internal void DoOnCreateMethod()
        {
            CreateDefaultAxesIfMissing();
        }

        /// <summary>The axes' start angles (spread round the circle with auto placement), before the frame.</summary>
        internal void SetAngleDefaults_PreDefinedAngleRanges()
        {
            if (TV != null && TV.Count > 0)
            {
                UpdateAxisStartAngles();
            }
        }

        /// <summary>The axes take their start angles in the inverted order (the last axis the first's).</summary>
        internal void InvertAmplitudeAxisOrder()
        {
            if (TV == null || TV.Count < 2)
            {
                return;
            }
            List<double> startAngles = TV.ConvertAll(axis => axis.AngleAxisStart);
            for (int i = 0; i < TV.Count; i++)
            {
                TV[i].AngleAxisStart = startAngles[TV.Count - 1 - i];
            }
        }

        internal void UpdateLinkedAngleRange()
        {
            // No angle range is linked to the view in this build (IsAngleRangeLinkedToView is false).
        }

        /// <summary>Each axis' rendered angular and amplitude axis angles from its start angle, before clipping to it.</summary>
        internal void GetAmplitudeAxisStartAndEndAngle()
        {
            if (TV != null)
            {
                foreach (AxisPolar axis in TV)
                {
                    axis.UpdatePlotBoxMeasurements();
                }
            }
        }

        internal void UOD()
        {
            GetAmplitudeAxisStartAndEndAngle();
        }
    }
}
