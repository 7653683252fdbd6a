/*
 * Holds the fill settings for an event marker: a style, a main and a gradient colour, a gradient
 * direction and type, and a bitmap fill that this object owns. The constructors create the bitmap
 * fill, and it is replaced or recreated through SetBitmapFill. Every public setter stores its
 * value and then calls PropChanged with this fill as sender and item, even when the value is
 * unchanged. GetCopyOf builds a separate fill with the same owner.
 */
using System;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views;
using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using Arction.RenderingEngine;
using A = Arction.WinForms.Charting;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Fills
{
	/// <summary>
	/// Fill class that can be applied to a rectangle.
	/// </summary>
	[Serializable, TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Fill class that can be applied to a rectangle.")]
	public class EventMarkerFill : ChartNode
	{
		#region Fields

		internal Direction m_enumGradientDirection;
		/// <summary>
		/// Owned child: created in Construct, disposed when replaced by a different instance, and
		/// disposed in Dispose.
		/// </summary>
		internal BitmapFill m_bitmapFill;
		internal RectFillStyle m_enumStyle = RectFillStyle.ColorOnly;
		internal System.Drawing.Color m_color = Color.White;
		internal System.Drawing.Color m_colorGradient = Color.FromArgb( 255, 140, 140, 140 );
		internal GradientFill m_enumGradientFillType = GradientFill.Linear;
		#endregion

		#region Constructor

		/// <summary>
		/// Public constructor.
		/// </summary>
		public EventMarkerFill()
		{
			Construct();
		}

		/// <summary>
		/// Internal constructor.
		/// </summary>
		public EventMarkerFill( IChartNode owner )
			: base( owner )
		{
			Construct();
		}

		/// <summary>
		/// Constructs reference objects.
		/// </summary>
		protected virtual void Construct()
		{
			// Construct is virtual and runs from both constructors, so an override runs before a
			// derived class's constructor body.
			CreateBitmapFill();
		}

		protected override void Dispose( bool disposing )
		{
			// The child is disposed only on the disposing path, but the reference is cleared on
			// both paths.
			if(disposing)
				if ( m_bitmapFill != null )
					m_bitmapFill.Dispose();

			m_bitmapFill = null;

			base.Dispose( disposing );
		}

		/// <summary>
		/// Create Style.
		/// </summary>
		protected virtual void CreateBitmapFill()
		{
			if ( m_bitmapFill != null )
			{
				m_bitmapFill.Dispose();
			}
			m_bitmapFill = new BitmapFill( this );
		}
		#endregion

		#region Set properties

		/// <summary>
		/// Get a copy of this object.
		/// </summary>
		internal static EventMarkerFill GetCopyOf(EventMarkerFill p, bool bCopyAlsoOriginAndDepthEtc)
		{
			if (p == null)
			{
				return null;
			}
			// The new fill's constructor already creates a default BitmapFill. If the source has
			// no bitmap fill, the copy keeps that default instead of being left null.
			EventMarkerFill pF = new EventMarkerFill(p.m_pOwner as IChartNode);
			#region Copy from new
			if (p.m_bitmapFill != null)
			{
				// The origin/depth flag matters only for the bitmap part of the copy; the colour
				// and enum fields below are always copied as plain values.
				pF.m_bitmapFill = BitmapFill.GetCopyOf(p.m_bitmapFill, bCopyAlsoOriginAndDepthEtc);
			}
			pF.m_color = p.m_color;
			pF.m_colorGradient = p.m_colorGradient;
			pF.m_enumGradientDirection = p.m_enumGradientDirection;
			
			pF.m_enumGradientFillType = p.m_enumGradientFillType;
			
			pF.m_enumStyle = p.m_enumStyle;
			#endregion
			return pF;
		}

		/// <summary>
		/// Set bitmap fill.
		/// </summary>
		void SetBitmapFill(BitmapFill pBF)
		{
			// Reassigning the instance already held does not dispose it; only a different object
			// causes the old one to be disposed.
			if (m_bitmapFill != null && m_bitmapFill != pBF)
			{
				m_bitmapFill.Dispose();
			}
			m_bitmapFill = pBF;
			// A null argument does not leave the field null: CreateBitmapFill makes a fresh
			// default. For example, Bitmap = null followed by reading Bitmap returns a new
			// BitmapFill.
			if (m_bitmapFill != null)
			{
				m_bitmapFill.ApplyPropertyDependencyChanges(this);
			}
			else
			{
				this.CreateBitmapFill();
			}
		}
		#endregion

		#region Public properties and methods

		#region Apply property changes
		internal override bool ApplyPropertyDependencyChanges(ChartNode sender)
		{
			bool bNeedRedraw = base.ApplyPropertyDependencyChanges(sender);

			//BitmapFill.
			if (m_bitmapFill != null)
			{
				// The result is true if either this node or the bitmap child reports that a redraw
				// is needed.
				bNeedRedraw |= m_bitmapFill.ApplyPropertyDependencyChanges(this);
			}

			return bNeedRedraw;
		}

		#endregion

		#region OnDeserialized

		[System.Runtime.Serialization.OnDeserialized()]
		protected void OnDeserialized( System.Runtime.Serialization.StreamingContext context )
		{
		}
		#endregion

		#endregion

		#region Property declarations
		#region Care properties


		/// <summary>
		/// Fill style.
		/// </summary>
		[Description("Fill style.")]
		[DefaultValue(RectFillStyle.ColorOnly)]
		public RectFillStyle Style
		{
			get
			{
				return this.m_enumStyle;
			}
			set
			{
				this.m_enumStyle = value;
				// No equality check, so setting the same value again still raises the change
				// report.
				PropChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Fill color.
		/// </summary>
		[Description("Fill color.")]
		[DefaultValue(typeof(System.Drawing.Color), "White")]
		public System.Drawing.Color Color
		{
			get
			{
				return m_color;
			}
			set
			{
				m_color = value;
				PropChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gradient color.
		/// </summary>
		[Description("Gradient color.")]
		public Color GradientColor
		{
			get
			{
				return m_colorGradient;
			}
			set
			{
				m_colorGradient = value;
				PropChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gradient direction.
		/// </summary>
		[Description("Gradient direction.")]
		[DefaultValue(Direction.None)]
		public Direction GradientDirection
		{
			get
			{
				return m_enumGradientDirection;
			}
			set
			{
				this.m_enumGradientDirection = value;            
				PropChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gradient fill type.
		/// </summary>
		[Description("Gradient fill type.")]
		[DefaultValue(GradientFill.Linear)]
		public GradientFill GradientFill
		{
			get
			{
				return this.m_enumGradientFillType;
			}
			set
			{
				this.m_enumGradientFillType = value;
				PropChanged(this, this, 0, "");
			}
		}
		#endregion

		#region Dependant properties
		/// <summary>
		/// Bitmap fill options.
		/// </summary>
		[Description("Bitmap fill options.")]
		public BitmapFill Bitmap
		{
			get
			{
				return this.m_bitmapFill;
			}
			set
			{
				SetBitmapFill(value);
				// SetBitmapFill runs before the change report, so anything reacting to the report
				// already sees the new or recreated child.
				PropChanged(this, this, 0, "");
			}
		}
		#endregion
		#endregion
	}
}
