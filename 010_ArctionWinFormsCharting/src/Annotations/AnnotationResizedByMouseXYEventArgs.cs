using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Annotations
{
    /// <summary>
    /// What the event of an XY annotation resized by the mouse tells (written for this build from the annotation that raises it); a handler may
    /// set CancelRendering.
    /// </summary>
    public class AnnotationResizedByMouseXYEventArgs : EventArgs
    {
        /// <summary>The annotation.</summary>
        public AnnotationXY Annotation;

        /// <summary>Set to true to skip drawing the annotation this time.</summary>
        public bool CancelRendering;

        /// <summary>The size before.</summary>
        public SizeFloat OldSize;

        /// <summary>The new size.</summary>
        public SizeFloat NewSize;

        /// <summary>The new bounds in axis values.</summary>
        public double AngleValueMin;

        public double AngleValueMax;

        public double RadiusValueMin;

        public double RadiusValueMax;
    }
}
