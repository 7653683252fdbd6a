// Written for this build from its callers: what the main control's polar frame, legend box and touch handling
// (LightningChartUltimate.19/.20/.21/.59.cs, LightningChartUltimate.cs) read of the polar view under their names.
// The view's series, axes and layout are forwarded; the other build's frame steps that have nothing to do in this
// build are plain.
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
        internal MouseItemHandle m_mouseOverTracker;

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
            return false;
        }

        /// <summary>Clip draw data of an axis' area; none is made in this build.</summary>
        internal DrawData GetAmplitudeAxisClipDrawData(AxisPolar axis, bool insideGraph, bool innerCircle)
        {
            return null;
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

        // Steps of the other build's frame and touch handling that have nothing to do in this build.
        internal void DoOnCreateMethod() { }
        internal void SetAngleDefaults_PreDefinedAngleRanges() { }
        internal void InvertAmplitudeAxisOrder() { }
        internal void UpdateLinkedAngleRange() { }
        internal void UpdateDeploymentForResize() { }
        internal void DrawingCompleted() { }
        internal void DrawingOrAxisSizingFinished() { }
        internal void GetAmplitudeAxisStartAndEndAngle() { }
        internal void UOD() { }
        internal void ZOD(float x, float y) { }
        internal void APD(float x, float y) { }
    }
}
