using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Annotations
{
    /// <summary>
    /// What the event of a 3D annotation resized by the mouse tells (written for this build from the annotation that raises it); a handler may set CancelRendering.
    /// </summary>
    public class AnnotationResizedByMouse3DBaseEventArgs : EventArgs
    {
        /// <summary>The annotation.</summary>
        public Annotation3DBase Annotation;

        /// <summary>Set to true to skip drawing the annotation this time.</summary>
        public bool CancelRendering;

        /// <summary>The size before and after the resize.</summary>
        public SizeFloat OldSize;

        public SizeFloat NewSize;

        /// <summary>The angle and radius ranges the resized box spans.</summary>
        public double AngleValueMin;

        public double AngleValueMax;

        public double RadiusValueMin;

        public double RadiusValueMax;
    }
}
