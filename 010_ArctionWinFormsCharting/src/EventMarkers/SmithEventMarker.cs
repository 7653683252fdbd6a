// Written for this build from its callers (the Smith view's marker list, its position-changed event arguments and
// the main control's marker drawing): no file of the tree declares it.
using System;
using System.ComponentModel;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Views.ViewSmith;

namespace Arction.WinForms.Charting.EventMarkers
{
    /// <summary>
    /// Smith chart event marker: a symbol at an impedance (real and imaginary part).
    /// </summary>
    [Serializable]
    [Description("Smith chart event marker class.")]
    public partial class SmithEventMarker : RoundEventMarkerBase
    {
        /// <summary>Real part of the position.</summary>
        internal double m_dReal;

        /// <summary>Imaginary part of the position.</summary>
        internal double m_dImg;

        /// <summary>Centre of the marker on the screen, in pixels.</summary>
        [NonSerialized]
        internal PointFloat m_pointCenter;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SmithEventMarker()
            : base(null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public SmithEventMarker(ViewSmith owner)
            : base(owner)
        {
        }

        /// <summary>The Smith view the marker belongs to.</summary>
        internal ViewSmith SmithView
        {
            get { return M as ViewSmith; }
        }
    }
}
