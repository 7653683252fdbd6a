using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Annotations
{
    /// <summary>
    /// What the event of an XY annotation moved by the mouse in axis values tells (written for this build from the annotation that raises it); a handler may
    /// set CancelRendering.
    /// </summary>
    public class LocationAxisValuesChangedByMouseXYEventArgs : EventArgs
    {
        /// <summary>The annotation.</summary>
        public AnnotationXY Annotation;

        /// <summary>Set to true to skip drawing the annotation this time.</summary>
        public bool CancelRendering;

        /// <summary>The new location in axis values.</summary>
        public double XValue;

        public double YValue;
    }
}
