using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Annotations
{
    /// <summary>
    /// What the event of an XY annotation whose target was moved by the mouse tells (written for this build from the annotation that raises it); a handler may
    /// set CancelRendering.
    /// </summary>
    public class TargetChangedByMouseXYEventArgs : EventArgs
    {
        /// <summary>The annotation.</summary>
        public AnnotationXY Annotation;

        /// <summary>Set to true to skip drawing the annotation this time.</summary>
        public bool CancelRendering;

        /// <summary>The new target in axis values.</summary>
        public double XValue;

        public double YValue;
    }
}
