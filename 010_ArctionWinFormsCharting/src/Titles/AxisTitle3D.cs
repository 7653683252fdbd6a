using System;
using System.Drawing;
using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting;

namespace Arction.WinForms.Charting.Titles
{
	// AxisTitle3D as 004 holds it (Arction/LightningChartUltimate/Titles/BorderedFilledTitle.cs, a file that also holds classes this assembly has in newer versions).
	/// <summary>
	/// 3D axis title.
	/// </summary>
	[TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
	[Serializable()]
	[Description("3D axis title.")]
	public partial class AxisTitle3D : BorderedFilledTitle
	{

		/// <summary>
		/// The defaults here must match the DefaultValue attributes on the properties, or designer
		/// serialization will write wrong values.
		/// </summary>
		internal AxisTitleAlignment3D m_alignment = AxisTitleAlignment3D.OutsideCenter;
		internal double m_dDistanceToAxis = 8;
		internal bool m_bAllowUpsideDown = false;

		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisTitle3D() : base()
		{

		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner.</param> 
		public AxisTitle3D(IChartNode owner)
			: base(owner)
		{

		}

		/// <summary>
		/// Constructor with the title's defaults (the 3D axes' title and units; written for this build from those
		/// callers).
		/// </summary>
		internal AxisTitle3D(IChartNode owner, global::A.DB defaults)
			: base(owner, defaults)
		{
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~AxisTitle3D()
		{
			Dispose();
		}

		/// <summary>
		/// Dispose object object.
		/// </summary>
		public override void Dispose()
		{

			base.Dispose();

			// The font, which comes from the base class, is also disposed and set to null, so a
			// second Dispose call from the finalizer skips it.
			if(m_font != null)
			{
				m_font.Dispose();
				m_font = null;
			}

		}

		#region Properties

		/// <summary>
		/// Set title move by mouse.
		/// </summary>
		[Browsable(false)]
		public bool MoveByMouse
		{
			// These overrides are read-only and hidden from the property grid, so 3D titles do not
			// offer the 2D mouse settings.
			get
			{
				return m_bMoveByMouse;
			}
		}

		/// <summary>
		/// Get or set mouse interaction.
		/// </summary>
		[Browsable(false)]
		public bool MouseInteraction
		{
			get
			{
				return(m_bMouseInteraction);
			}
		}

		/// <summary>
		/// Define mouse highlight style.
		/// </summary>
		[Browsable(false)]
		public MouseOverHighlight MouseHighlight
		{
			get
			{
				return(m_mouseHighlight);
			}
		}

		#endregion

		#region ToString

		/// <summary>
		/// Convert to string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "";
		}

		#endregion

		#region Alignment

		/// <summary>
		/// Vertical alignment.
		/// </summary>
		[Description("Vertical alignment.")]
		[DefaultValue(AxisTitleAlignment3D.OutsideCenter)]
		public AxisTitleAlignment3D Alignment
		{
			get
			{
				return m_alignment;
			}
			set
			{

				m_alignment = value;
				ChildPropertyChanged(this,this);

			}
		}

		/// <summary>
		/// Title distance to axis line.
		/// </summary>
		[DefaultValue(typeof(double), "8")]
		[Description("Title distance to axis line.")]
		public double DistanceToAxis
		{
			get
			{
				return m_dDistanceToAxis;
			}
			set
			{

				m_dDistanceToAxis = value;
				ChildPropertyChanged(this,this);

			}
		}

		#endregion

		#region Control

		/// <summary>
		/// Allow title to be upside down.
		/// </summary>
		[DefaultValue(false)]
		[Description("Allow title to be upside down.")]
		public bool AllowUpsideDown
		{
			get
			{
				return m_bAllowUpsideDown;
			}
			set
			{

				m_bAllowUpsideDown = value;
				ChildPropertyChanged(this,this);

			}
		}

		#endregion

		/// <summary>The title's measured size (empty until the chart measures it); written for this build from the
		/// chart's drawing code.</summary>
		[NonSerialized]
		internal System.Drawing.RectangleF m_sizeF = System.Drawing.RectangleF.Empty;
	}
}
