using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Annotations
{
    /// <summary>
    /// What the event of a polar annotation moved by the mouse in axis values tells (written for this build from the annotation that raises it); a handler may
    /// set CancelRendering.
    /// </summary>
    public class LocationAxisValuesChangedByMousePolarEventArgs : EventArgs
    {
        /// <summary>The annotation.</summary>
        public AnnotationPolar Annotation;

        /// <summary>Set to true to skip drawing the annotation this time.</summary>
        public bool CancelRendering;

        /// <summary>The new location.</summary>
        public double Angle;

        public double Radius;
    }
}
