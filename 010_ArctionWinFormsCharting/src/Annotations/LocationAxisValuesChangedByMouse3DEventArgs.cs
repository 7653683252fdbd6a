using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Annotations
{
    /// <summary>
    /// What the event of a 3D annotation whose location was moved by the mouse tells (written for this build from the annotation that raises it); a handler may set CancelRendering.
    /// </summary>
    public class LocationAxisValuesChangedByMouse3DEventArgs : EventArgs
    {
        /// <summary>The annotation.</summary>
        public Annotation3D Annotation;

        /// <summary>Set to true to skip drawing the annotation this time.</summary>
        public bool CancelRendering;

        /// <summary>The new location in axis values.</summary>
        public double XValue;

        public double YValue;

        public double ZValue;
    }
}
