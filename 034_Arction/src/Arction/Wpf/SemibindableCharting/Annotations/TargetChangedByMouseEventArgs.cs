/*
 * Holds event data for a mouse resize (old and new size plus angle and radius ranges) and for
 * mouse target changes on XY, Smith, polar and 3D annotations. Each target class derives from
 * TargetChangedByMouseEventArgs and adds an Annotation field typed to its chart kind, plus
 * coordinates in that chart's terms. Every numeric coordinate, size and range starts as NaN, so an
 * unassigned value stays distinguishable from a real zero.
 */
namespace Arction.Wpf.SemibindableCharting.Annotations
{
    public class AnnotationResizedByMouseEventArgs : ChartEventArgs
    {
        public bool CancelRendering;
        public double AngleValueMax = double.NaN;
        public double AngleValueMin = double.NaN;
        public SizeFloat NewSize = new SizeFloat(float.NaN, float.NaN);
        public SizeFloat OldSize = new SizeFloat(float.NaN, float.NaN);
        public double RadiusValueMin = double.NaN;
        public double RadiusValueMax = double.NaN;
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
        public double ImgValue;
        public double RealValue;

        /// <summary>
        /// Sets the same defaults the other classes get from field initializers: no annotation, and
        /// NaN real and imaginary parts.
        /// </summary>
        public TargetChangedByMouseSmithEventArgs()
        {
            this.Annotation = null;
            this.RealValue = double.NaN;
            this.ImgValue = double.NaN;
        }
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
        public double ZValue = double.NaN;
    }
}
