using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Annotations
{
    /// <summary>
    /// What the event of a Smith annotation whose target was moved by the mouse tells (written for this build from the annotation that raises it); a handler may set CancelRendering.
    /// </summary>
    public class TargetChangedByMouseSmithEventArgs : EventArgs
    {
        /// <summary>The annotation.</summary>
        public AnnotationSmith Annotation;

        /// <summary>Set to true to skip drawing the annotation this time.</summary>
        public bool CancelRendering;

        /// <summary>The new target: real and imaginary value.</summary>
        public double RealValue;

        public double ImgValue;
    }
}
