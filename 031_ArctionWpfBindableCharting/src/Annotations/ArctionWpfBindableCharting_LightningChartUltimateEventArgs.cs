/*
 * Defines plain data carriers for events raised when an annotation is moved, anchored, rotated,
 * retargeted or resized with the mouse. Every member is a public field, so a handler reads and
 * writes it directly. Numeric fields start as NaN, which separates a value never filled in from a
 * real zero. The four target-changed classes share one base and differ only in the target's
 * coordinates: XY, Smith, polar or 3D.
 */
using Arction.Wpf.BindableCharting;
using Arction.Wpf.BindableCharting.Annotations;


namespace Arction.Wpf.BindableCharting.Annotations
{
    public class LocationRelativeOffsetChangedByMouseEventArgs : Arction.Wpf.BindableCharting.ChartEventArgs
    {
        /// <summary>
        /// Defaults to false, and no class here reads it.
        /// </summary>
        public bool CancelRendering;
        public AnnotationBase Annotation;
        public float X = float.NaN;
        public float Y = float.NaN;
    }
    public class AnchorAdjustedByMouseEventArgs : Arction.Wpf.BindableCharting.ChartEventArgs
    {
        public bool CancelRendering;
        public AnnotationBase Annotation;
        /// <summary>
        /// Both anchors start at (NaN, NaN), so float.IsNaN on either component shows that an
        /// anchor was never assigned.
        /// </summary>
        public PointFloat OldAnchor = new PointFloat(float.NaN, float.NaN);
        public PointFloat NewAnchor = new PointFloat(float.NaN, float.NaN);
    }
    public class RotatedByMouseEventArgs : Arction.Wpf.BindableCharting.ChartEventArgs
    {
        public bool CancelRendering;
        public AnnotationBase Annotation;
        public double NewAngle = double.NaN;
    }
    public class TargetChangedByMouseXYEventArgs : TargetChangedByMouseEventArgs
    {
        public AnnotationXY Annotation;
        public double XValue = double.NaN;
        public double YValue = double.NaN;
    }
    public class TargetChangedByMouseSmithEventArgs : TargetChangedByMouseEventArgs
    {
        public AnnotationSmith Annotation;
        public double RealValue = double.NaN;
        public double ImgValue = double.NaN;
    }
    public class TargetChangedByMousePolarEventArgs : TargetChangedByMouseEventArgs
    {
        public AnnotationPolar Annotation;
        public double Angle = double.NaN;
        public double Radius = double.NaN;
    }
    public class TargetChangedByMouse3DEventArgs : TargetChangedByMouseEventArgs
    {
        public Annotation3DBase Annotation;
        public double XValue = double.NaN;
        public double YValue = double.NaN;
        /// <summary>
        /// The 3D variant adds ZValue to the XY pair.
        /// </summary>
        public double ZValue = double.NaN;
    }
    public class AnnotationResizedByMouseEventArgs : Arction.Wpf.BindableCharting.ChartEventArgs
    {
        public bool CancelRendering;
        public double RadiusValueMin = double.NaN;
        public double RadiusValueMax = double.NaN;
        public double AngleValueMin = double.NaN;
        public double AngleValueMax = double.NaN;
        /// <summary>
        /// Unlike the double range fields above, sizes use float components, and both start at
        /// (NaN, NaN).
        /// </summary>
        public SizeFloat OldSize = new SizeFloat(float.NaN, float.NaN);
        public SizeFloat NewSize = new SizeFloat(float.NaN, float.NaN);
    }
}
