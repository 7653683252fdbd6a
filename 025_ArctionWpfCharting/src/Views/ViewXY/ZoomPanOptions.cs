/*
 * Zoom and pan settings for an XY view: modifier-key switches, mouse-wheel, rectangle-zoom, touch
 * and pan behaviour, plus two owned child nodes for automatic Y fitting and aspect ratio. The
 * plain settings are fields that their properties read and write directly. This object creates the
 * child nodes in Construct, swaps them through the private setters, re-attaches them in TDC and
 * disposes them in Dispose. Assigning null to either child property creates a fresh default node,
 * so readers still get a node afterwards.
 */
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Zoom, pan options for ViewXY.")]
    public class ZoomPanOptions : ZoomPanOptionsBase
    {
        /// <summary>
        /// Starts null and is filled by CreateAutoScroll_Y, either from Construct, from TDC or
        /// after a null assignment.
        /// </summary>
        internal AutoYFit m_autoYFit = null;
        internal AspectRatioOptions m_aspectRatio;
        internal bool m_bIgnoreZerosInLogFit;
        internal MouseWheelZooming m_mouseWheelZooming = MouseWheelZooming.HorizontalAndVertical;
        internal RectangleZoomDirection m_rectangleZoomDirection = RectangleZoomDirection.Both;
        internal bool m_bAltEnabled = true;
        internal bool m_bShiftEnabled = true;
        internal bool m_bCtrlEnabled = true;
        internal MultiTouchZoomDirection m_multiTouchZoomDirection;
        internal bool m_bMultiTouchZoomEnabled = true;
        internal bool m_bMultiTouchPanEnabled = true;
        internal double m_dMultiTouchSensitivity = 2.0;
        internal bool m_bRectangleZoomUnitsLinkYAxes;
        internal int m_iViewFitYMarginPixels;
        internal bool m_bRectangleZoomLimitInsideGraph;
        internal PanDirection m_panDirection = PanDirection.Both;
        internal RightToLeftZoomActionXY m_rightToLeftZoomAction = RightToLeftZoomActionXY.ZoomToFit;
        internal AxisMouseWheelAction m_mouseWheelAction = AxisMouseWheelAction.Pan;

        public ZoomPanOptions() { }

        [Description("Constructor.")]
        public ZoomPanOptions(ViewXY owner) : base(owner)
        {
        }

        [Description("Auto Y fit options.")]
        public AutoYFit AutoYFit
        {
            get { return m_autoYFit; }
            set
            {
				// The old node is disposed here, but unlike the AspectRatioOptions setter, no
				// NotifyNodeChanged is raised.
				PrivateSetAutoYFit(value);
            }
        }

        [Description("Aspect ratio options.")]
        public AspectRatioOptions AspectRatioOptions
        {
            get { return m_aspectRatio; }
            set
            {
				PrivateSetAspectRatio(value);
                // This runs after the swap, so listeners see the new or recreated aspect-ratio
                // node.
                NotifyNodeChanged(this, this, 0u, "");
            }
        }

        [Description("Mouse wheel zooming")]
        [DefaultValue(MouseWheelZooming.HorizontalAndVertical)]
        public MouseWheelZooming MouseWheelZooming
        {
            get { return m_mouseWheelZooming; }
            set { m_mouseWheelZooming = value; }
		}

        [Description("Alt-key enabled.")]
        [DefaultValue(true)]
        public virtual bool AltEnabled
        {
            get { return m_bAltEnabled; }
            set { m_bAltEnabled = value; }
        }

        [Description("Shift-key enabled.")]
        [DefaultValue(true)]
        public bool ShiftEnabled
        {
            get { return m_bShiftEnabled; }
            set { m_bShiftEnabled = value; }
        }

        [Description("Ctrl-key enabled.")]
        [DefaultValue(true)]
        public bool CtrlEnabled
        {
            get { return m_bCtrlEnabled; }
            set { m_bCtrlEnabled = value; }
		}

		[DefaultValue(false)]
        public bool IgnoreZerosInLogFit
        {
            get { return m_bIgnoreZerosInLogFit; }
            set { m_bIgnoreZerosInLogFit = value; }
        }

        [Description("Enable multi-touch zooming.")]
        [DefaultValue(true)]
        public bool MultiTouchZoomEnabled
        {
            get { return m_bMultiTouchZoomEnabled; }
            set { m_bMultiTouchZoomEnabled = value; }
        }

        [Description("Enable multi-touch panning.")]
        [DefaultValue(true)]
        public bool MultiTouchPanEnabled
        {
            get { return m_bMultiTouchPanEnabled; }
            set { m_bMultiTouchPanEnabled = value; }
        }

        [Description("Multi-touch zoom direction.")]
        [DefaultValue(MultiTouchZoomDirection.Rails)]
        public MultiTouchZoomDirection MultiTouchZoomDirection
        {
            get { return m_multiTouchZoomDirection; }
            set { m_multiTouchZoomDirection = value; }
        }

        [Description("Gets or sets touch sensitivity.")]
        [DefaultValue(2.0)]
        public double MultiTouchSensitivity
        {
            get { return m_dMultiTouchSensitivity; }
            set { m_dMultiTouchSensitivity = value; }
        }

        [Description("Link zooming if possible based on Units texts.")]
        [DefaultValue(false)]
        [Category("Chart")]
        public bool RectangleZoomUnitsLinkYAxes
        {
            get { return m_bRectangleZoomUnitsLinkYAxes; }
            set { m_bRectangleZoomUnitsLinkYAxes = value; }
        }

        [Description("Margin in pixels.")]
        [DefaultValue(0)]
        public int ViewFitYMarginPixels
        {
            get { return m_iViewFitYMarginPixels; }
            set
            {
                // The value is clamped to the range 0 to 200 before it is stored: -5 becomes 0,
                // 350 becomes 200, and 50 is kept.
                if (value < 0)
                    value = 0;
                if (value > 200)
                    value = 200;
                m_iViewFitYMarginPixels = value;
            }
        }

        [Description("Layered Y-axis zoom direction")]
        [DefaultValue(RectangleZoomDirection.Both)]
        public RectangleZoomDirection RectangleZoomDirection
        {
            get { return m_rectangleZoomDirection; }
            set { m_rectangleZoomDirection = value; }
        }

        [Description("Limit rectangle zoom inside graph.")]
        [DefaultValue(false)]
        [Category("Chart")]
        public bool RectangleZoomLimitInsideGraph
        {
            get { return m_bRectangleZoomLimitInsideGraph; }
            set { m_bRectangleZoomLimitInsideGraph = value; }
        }

        [Description("Pan direction.")]
        [DefaultValue(PanDirection.Both)]
        public PanDirection PanDirection
        {
            get { return m_panDirection; }
            set { m_panDirection = value; }
        }

        [Description("Right-to-left zoom action.")]
        [DefaultValue(RightToLeftZoomActionXY.ZoomToFit)]
        public RightToLeftZoomActionXY RightToLeftZoomAction
        {
            get { return m_rightToLeftZoomAction; }
            set { m_rightToLeftZoomAction = value; }
        }

        [Description("Mouse wheel action on axis.")]
        [DefaultValue(AxisMouseWheelAction.Pan)]
        public AxisMouseWheelAction AxisMouseWheelAction
        {
            get { return m_mouseWheelAction; }
            set { m_mouseWheelAction = value; }
        }

		/// <summary>
		/// The base runs first, then both child nodes are built. Each Create method disposes any
		/// node already present, so a repeated Construct replaces the nodes instead of keeping two.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			// Apply created nodes
			CreateAspectRatio();
			CreateAutoScroll_Y();
		}

		#region Internals
		/// <summary>
		/// Returns true if the base or either child's SetOwners reports true. A missing child is
		/// recreated and also forces true. Example: base false, AutoYFit SetOwners false, aspect
		/// ratio null gives a new AspectRatioOptions and a result of true.
		/// </summary>
		[Description("Set subnode owners.")]
        internal override bool TDC(INodeOwner owners)
        {
			bool bAborted = false;
			// The |= operator keeps any earlier true, and every child is still visited in turn.
			bAborted |= base.TDC(owners);
			if (m_autoYFit != null)
				bAborted |= m_autoYFit.SetOwners(this);
			else
			{
				CreateAutoScroll_Y();
				bAborted = true;
			}
			if (m_aspectRatio != null)
				bAborted |= m_aspectRatio.SetOwners(this);
			else
			{
				CreateAspectRatio();
				bAborted = true;
			}

			return bAborted;
        }

		protected override void Dispose(bool disposing)
		{
			// The children are disposed only on the disposing path, but both fields are cleared
			// either way, so later reads of the properties return null.
			if (disposing)
			{
				if (m_autoYFit != null)
					m_autoYFit.Dispose();
				if (m_aspectRatio != null)
					m_aspectRatio.Dispose();
			}
			m_autoYFit = null;
			m_aspectRatio = null;

			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the default AutoYFit: disabled, not targeting all Y axes, with
		/// m_uiUpdateIntervalMs set to 100. It writes the node's fields directly rather than going
		/// through its properties.
		/// </summary>
		private void CreateAutoScroll_Y()
		{
			if (m_autoYFit != null)
				m_autoYFit.Dispose();
            m_autoYFit = new AutoYFit(this);
            m_autoYFit.m_bEnabled = false;
            m_autoYFit.m_bTargetAllYAxes = false;
            m_autoYFit.m_uiUpdateIntervalMs = 100;
		}

		private void CreateAspectRatio()
		{
			if (m_aspectRatio != null)
				m_aspectRatio.Dispose();
			m_aspectRatio = new AspectRatioOptions(this);
		}

		/// <summary>
		/// Disposes the old node only when a different object is assigned, so assigning the current
		/// node again keeps it alive. A non-null node is re-owned by this object; null falls
		/// through to CreateAutoScroll_Y, which finds the field already null and has nothing to
		/// dispose.
		/// </summary>
		private void PrivateSetAutoYFit(AutoYFit autoYFit)
		{
			// delete reference of the existing node
			if (m_autoYFit != null && m_autoYFit != autoYFit)
				m_autoYFit.Dispose();
			// set new node
			m_autoYFit = autoYFit;
			if (m_autoYFit != null)
			{
				m_autoYFit.SetOwners(this);
				return;
			}
			CreateAutoScroll_Y();
		}

		/// <summary>
		/// Follows the same rules as PrivateSetAutoYFit: the same node is kept, a different one
		/// replaces and disposes the old, and null builds a default AspectRatioOptions.
		/// </summary>
		private void PrivateSetAspectRatio(AspectRatioOptions aspectRatio)
		{
			// delete reference
			if (m_aspectRatio != null && m_aspectRatio != aspectRatio)
				m_aspectRatio.Dispose();
			// set new state
			m_aspectRatio = aspectRatio;
			if (m_aspectRatio != null)
			{
				m_aspectRatio.SetOwners(this);
				return; 
			}
			CreateAspectRatio();
		}
		#endregion
    }


}
