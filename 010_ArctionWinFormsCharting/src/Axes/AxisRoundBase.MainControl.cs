// Written for this build from its callers: what the main control's round-view drawing (LightningChartUltimate.PieLegendItemAndPolarFrame.cs,
// .SmithFrameAndRoundLegend.cs, .AnnotationXYDrawing.cs) names on the round axes: the other build's mouse-over area names, read as this build's mouse-over
// states, the mouse-over area under its name, and the rotation of a point about a pivot.
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Axes
{
    public abstract partial class AxisRoundBase
    {
        /// <summary>The area of the axis under the mouse.</summary>
        internal static class ExecMouseStateOverAreaTypes
        {
            internal const AxisMouseOverState None = AxisMouseOverState.None;
            internal const AxisMouseOverState AxisWholeArea = AxisMouseOverState.AmplitudeAxis;
            internal const AxisMouseOverState AmpAxisScaleNibMin = AxisMouseOverState.ScaleNibMin;
            internal const AxisMouseOverState AmpAxisScaleNibMax = AxisMouseOverState.ScaleNibMax;
        }

        /// <summary>The area the mouse was over when the highlight began.</summary>
        internal static class ExecMouseStateStates
        {
            internal const AxisMouseOverState NithBecomingDrawn_AxisWholeArea = AxisMouseOverState.AmplitudeAxis;
            internal const AxisMouseOverState NithBecomingDrawn_AmpAxisScaleNibMin = AxisMouseOverState.ScaleNibMin;
            internal const AxisMouseOverState NithBecomingDrawn_AmpAxisScaleNibMax = AxisMouseOverState.ScaleNibMax;
        }

        internal static void RJE(PointFloat pivot, ref PointFloat point, double angle)
        {
            RotatePointFloat(pivot, ref point, angle);
        }
    }
}
