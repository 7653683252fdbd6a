using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Annotations
{
    /// <summary>
    /// What the event of an annotation moved by the mouse in screen coordinates tells (written for this build from the annotation that raises it); a handler may
    /// set CancelRendering.
    /// </summary>
    public class LocationScreenCoordinatesChangedByMouseEventArgs : EventArgs
    {
        /// <summary>The annotation.</summary>
        public AnnotationBase Annotation;

        /// <summary>Set to true to skip drawing the annotation this time.</summary>
        public bool CancelRendering;

        /// <summary>The new location.</summary>
        public float X;

        public float Y;
    }
}
