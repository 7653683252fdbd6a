/*
 * Holds the settings for zooming, panning and rotating a 3D view: zoom padding, the left
 * double-click action, pan and rotation sensitivity, the mouse-wheel zoom factor and the enable
 * flags. Each property reads and writes an internal field, so code elsewhere in the assembly can
 * also read the value directly. The numeric setters clamp values to a lower bound rather than
 * throwing. The owning view is stored in m_view3D by the constructor and again by TDC, and is
 * cleared in Dispose.
 */
using System;
using System.ComponentModel;
using System.Windows;

using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Annotations;

namespace Arction.Wpf.Charting.Views.View3D
{
	/// <summary>
	/// Zoom, pan and rotation options
	/// </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Zoom, pan and rotation options for View3D")]
	[Serializable]
	public partial class ZoomPanOptions3DBase : ChartNode
	{
		#region -- Private fields --
		[NonSerialized]
		internal View3DBase m_view3D;
		/// <summary>
		/// Starts at 1.1 and, unlike the other numeric fields, has no clamping setter in this
		/// class.
		/// </summary>
		internal double m_dMultiTouchSensitivity = 1.1;
		[NonSerialized]
		private static readonly Thickness DefaultZoomPadding = new Thickness(30);
		/// <summary>
		/// Thickness is a struct, so each instance gets its own copy of the default.
		/// </summary>
		internal Thickness m_ppZoomPadding = DefaultZoomPadding;
		internal DoubleClickAction3D m_leftDoubleClickAction = DoubleClickAction3D.ZoomToDataAndLabelsArea;
		internal double m_dPanSensitivity = 1.0;
		internal double m_dRotationSensitivity = 1.0;
		/// <summary>
		/// Backs MouseWheelZoomFactor, whose setter keeps it at 0.001 or above.
		/// </summary>
		internal double m_dZoomFactor = 1.1;
		internal Boolean m_bAllowZoom = true;
		internal Boolean m_bMultiTouchZoomEnabled = true;
		internal Boolean m_bMultiTouchPanEnabled = true;
		#endregion

		#region -- internal class functions --
		#region -- protected override void Dispose(bool disposing) --
		protected override void Dispose(bool disposing)
		{
			// Drops the view reference before base disposal so this object no longer holds the
			// view.
			this.m_view3D = null;

			base.Dispose(disposing);
		}
		#endregion
		#endregion

		#region -- internal override Boolean TDC(IBase pOwner) --

		internal override Boolean TDC(IBase pOwner)
		{
			// Runs the base logic first and returns its result unchanged after the view field is
			// updated.
			Boolean A = base.TDC(pOwner);

			// An owner that is not a View3DBase, or null, leaves m_view3D null.
			this.m_view3D = pOwner as View3DBase;

			return A;
		}

		#endregion

		#region -- public ZoomPanOptions3DBase() --
		/// <summary>
		/// Constructor.
		/// </summary>
		public ZoomPanOptions3DBase() : this(null)
		{
		}
		#endregion

		#region -- public ZoomPanOptions3DBase(View3DBase owner) --
		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public ZoomPanOptions3DBase(View3DBase owner) : base(owner)
		{
			// The parameterless constructor passes null here, so m_view3D starts null until TDC
			// supplies an owner.
			this.m_view3D = owner;			
		}
		#endregion

		#region -- public Thickness ZoomPadding --

		/// <summary>
		/// Padding affecting zooming operations. The space left between the zoom area and the margins.
		/// </summary>
		[DefaultValue(typeof(Thickness), "30")]
		[Description("Padding affecting zooming operations. The space left between the zoom area and the margins.")]
		public Thickness ZoomPadding
		{
			get
			{
				return this.m_ppZoomPadding;
			}
			set
			{
				// Stored before the calls below so that they see the new padding.
				this.m_ppZoomPadding = value;

				ViewBase viewBase = this.F as ViewBase;

				#region InvalidateRender
				// Skipped when F is null or is not a ViewBase; the new value is still stored.
				if (viewBase != null)
				{
					viewBase.XYD();
				}
				#endregion

				// Runs whether or not a view was found.
				this.SDC(this, this, 0u, null);
			}
		}
		#endregion

		#region -- public DoubleClickAction3D LeftDoubleClickAction --

		/// <summary>
		/// Left mouse button double click action
		/// </summary>
		[DefaultValue(DoubleClickAction3D.ZoomToDataAndLabelsArea)]
		[Description("Left mouse button double click action")]
		public DoubleClickAction3D LeftDoubleClickAction
		{
			get
			{
				return this.m_leftDoubleClickAction;
			}
			set
			{
				// Stored with no validation and no follow-up call.
				this.m_leftDoubleClickAction = value;
			}
		}

		#endregion

		#region -- public double PanSensitivity --

		/// <summary>
		/// Pan sensitivity
		/// </summary>
		[DefaultValue(typeof(double), "1")]
		[Description("Pan sensitivity")]
		public double PanSensitivity
		{
			get
			{
				return this.m_dPanSensitivity;
			}
			set
			{
				// Negative input is clamped, so -0.5 is stored as 0; there is no upper bound.
				if (value < 0.0)
				{
					value = 0.0;
				}

				this.m_dPanSensitivity = value;
			}
		}
		#endregion

		#region -- public double RotationSensitivity --

		/// <summary>
		/// Rotation sensitivity
		/// </summary>
		[DefaultValue(typeof(double), "1")]
		[Description("Rotation sensitivity")]
		public double RotationSensitivity
		{
			get
			{
				return this.m_dRotationSensitivity;
			}
			set
			{
				// Same clamping as PanSensitivity: -2 becomes 0.
				if (value < 0.0)
				{
					value = 0.0;
				}

				this.m_dRotationSensitivity = value;
			}
		}
		#endregion
		
		#region -- public double MouseWheelZoomFactor --

		/// <summary>
		/// Zoom factor for zoom in / out, by mouse wheel
		/// </summary>
		[DefaultValue(typeof(double), "1.1")]
		[Description("Zoom factor for zoom in / out, by mouse wheel")]
		public double MouseWheelZoomFactor
		{
			get
			{
				return this.m_dZoomFactor;
			}
			set
			{
				// Keeps the factor positive; for example, 0 or -3 is stored as 0.001.
				if (value < 0.001)
				{
					value = 0.001;
				}

				this.m_dZoomFactor = value;
			}
		}
		#endregion
		
		#region -- public Boolean MouseWheelZoomEnabled --

		/// <summary>
		/// Allow zoom operations
		/// </summary>
		[DefaultValue(true)]
		[Description("Allow zoom operations")]
		public Boolean MouseWheelZoomEnabled
		{
			get
			{
				return this.m_bAllowZoom;
			}
			set
			{
				// Backed by m_bAllowZoom; unlike ZoomPadding, the setter triggers no follow-up
				// call.
				this.m_bAllowZoom = value;
			}
		}
		#endregion

		#region -- public Boolean MultiTouchZoomEnabled --
		/// <summary>
		/// Enable multi-touch zooming.
		/// </summary>
		[DefaultValue(true)]
		[Description("Enable multitouch zooming.")]
		public Boolean MultiTouchZoomEnabled
		{
			get
			{
				return this.m_bMultiTouchZoomEnabled;
			}
			set
			{
				// Plain store with no side effects.
				this.m_bMultiTouchZoomEnabled = value;
			}
		}
		#endregion

		#region -- public Boolean MultiTouchPanEnabled --
		/// <summary>
		/// Enable multi-touch panning.
		/// </summary>
		[DefaultValue(true)]
		[Description("Enable multitouch panning.")]
		public Boolean MultiTouchPanEnabled
		{
			get
			{
				return this.m_bMultiTouchPanEnabled;
			}
			set
			{
				// Plain store with no side effects.
				this.m_bMultiTouchPanEnabled = value;
			}
		}
		#endregion		
	}
}
