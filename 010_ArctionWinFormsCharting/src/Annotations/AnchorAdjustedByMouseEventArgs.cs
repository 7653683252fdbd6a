using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Annotations
{
    /// <summary>
    /// What the event of an annotation whose anchor was moved by the mouse tells (written for this build from the annotation that raises it); a handler may
    /// set CancelRendering.
    /// </summary>
    public class AnchorAdjustedByMouseEventArgs : EventArgs
    {
        /// <summary>The annotation.</summary>
        public AnnotationBase Annotation;

        /// <summary>Set to true to skip drawing the annotation this time.</summary>
        public bool CancelRendering;

        /// <summary>The anchor before.</summary>
        public PointFloat OldAnchor;

        /// <summary>The new anchor.</summary>
        public PointFloat NewAnchor;
    }
}
