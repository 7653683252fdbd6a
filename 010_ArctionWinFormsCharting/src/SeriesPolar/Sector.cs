/*
 * Models a polar-chart sector: a wedge between a begin and an end angle and a min and a max
 * amplitude, drawn against one polar axis that is chosen by index. Property setters store values
 * and report through WEC, and angles are kept both in degrees and in radians. GHC turns the stored
 * geometry into fill, border and title draw data against the axis and then clears IZ, while
 * DisposeDrawData and the clipping setters set IZ again. EFC drives mouse dragging, which rotates
 * both angles by the mouse's angular movement, and IsMouseOver tests a point against the same
 * angle and amplitude ranges. YEC and OnDeserialized restore the axis reference and the other
 * non-serialized state.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;

using A;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngine9;

namespace Arction.WinForms.Charting.SeriesPolar
{
	[ Serializable, TypeConverter( typeof( GeneralTypeConverter ) ) ]
	[Description( "Sector class." )]
	public partial class Sector : MouseMoveItem, IDrawDataDisposable, ILegendBoxMouseObject
	{
		#region Enum BorderStyle

		/// <summary>Edge style.</summary>
		[Description( "Edge style." )]
		public enum BorderStyle
		{
			[Description( "Border is not drawn." )]
			None,
			[Description( "Border is drawn out of area." )]
			Outer,
			[Description( "Border is drawn in center of edge." )]
			Center,
			[Description( "Border is container in the sector draw area." )]
			Inner,
		}

		#endregion
		#region Fields

		/// <summary>
		/// GHC moves the radii and the angle offsets by half the border width for Inner and Outer,
		/// and the value None stops any border draw data from being built.
		/// </summary>
		internal BorderStyle			m_edgeStyle = BorderStyle.None;
		/// <summary>
		/// Index into the owner view's TV list, where -1 means no axis. FP is not serialized, so
		/// YEC uses a non-negative index here to fetch the axis again.
		/// </summary>
		internal int					m_iAssignPolarAxisIndex = 0;
		/// <summary>
		/// Degree copies returned by BeginAngle and EndAngle. Setters and dragging keep them in
		/// step with the radian pair below; for example, EndAngle = 10 stores 10 here and about
		/// 0.1745 rad below.
		/// </summary>
		internal double					m_dBeginAngleUI		= 0;
		internal double					m_dEndAngleUI		= 10;
		/// <summary>
		/// Radian angles used for all geometry and hit testing. They may lie outside 0..2π, and
		/// IsMouseOver normalizes its own copies.
		/// </summary>
		internal double					m_dBeginAngle		= 0;
		internal double					m_dEndAngle			= MathRoutines.DegreesAsRadians( 10 );
		/// <summary>
		/// Tolerance in radians. IsMouseOver treats a span within it of a full turn as a whole
		/// circle, and GHC accepts a radius difference down to minus this value.
		/// </summary>
		internal double					m_dRoundingAccuracy	= 0.0001;
		/// <summary>
		/// Sector amplitude range in axis units. GHC converts it to pixel radii, and IsMouseOver
		/// compares the mouse amplitude against it directly.
		/// </summary>
		internal double					m_dMinAmplitude		= 0;
		internal double					m_dMaxAmplitude		= 10;
		/// <summary>
		/// Set true at construction, after loading, when draw data is disposed and when a clipping
		/// mode changes. GHC sets it false once it has built the draw data.
		/// </summary>
		[NonSerialized] internal bool	IZ					= true;
		internal bool					m_bIsBehind			= true;

		/// <summary>
		/// KLB receives the bounds written by MakeCircleSectorDrawData. LLB is the title anchor
		/// that GHC computes.
		/// </summary>
		[NonSerialized] internal RectangleF KLB;
		[NonSerialized] internal PointFloat LLB;
		[NonSerialized] internal bool VCB;

		#region Privates
		/// <summary>
		/// Geometry cached by GHC from the axis. OnDeserialized resets these to -1 because they are
		/// not serialized.
		/// </summary>
		[NonSerialized] PointFloat m_pointCenter = new PointFloat( -1, -1 );
		[NonSerialized] double m_dBeginRadius = -1;
		[NonSerialized] double m_dEndRadius = -1;
		[NonSerialized] double m_dRadius = -1;
		#endregion

		#region Pointer movings
		/// <summary>
		/// Snapshots taken in the Selecting state of EFC. Drag adds the mouse's angular change to
		/// them, so movement is measured from the press rather than summed per event.
		/// </summary>
		[NonSerialized] double m_dDragStartBeginAngle, m_dDragStartEndAngle;
		[NonSerialized] double m_dDragStartMouseAngle;
		#endregion

		#region UI Fields

		internal			bool					m_bShowInLegendBox	= true;
		/// <summary>
		/// When true, GHC caps both radii at FP.m_ViewBase.ZU, and EFC ignores events flagged
		/// bExecutedAnywhere.
		/// </summary>
		private				bool					m_bClipInsideGraph	= true;
		/// <summary>
		/// Selects how GHC derives the radial bounds, and whether IsMouseOver rejects points inside
		/// the axis inner circle (InnerCircle).
		/// </summary>
		private CenterClipping m_CenterClipping	= CenterClipping.Center;

		internal PolarSectorTitle m_title;
		#region fill
		internal Fill m_fill;
		#endregion

		#region Line styles

		internal LineStyle m_lineStyleBorder;

		#endregion

		#region draw data

		/// <summary>
		/// Legend draw data, released together with m_fillLegendIcon in DisposeLegendDrawData.
		/// </summary>
		[NonSerialized] internal object	YV	= null;

		[NonSerialized] internal  object ILB = null;
		internal Fill m_fillLegendIcon = null;

		/// <summary>
		/// SLB holds the fill draw data and TLB the border line draw data. GHC rebuilds both, and
		/// DisposeDrawData releases both.
		/// </summary>
		[ NonSerialized ] internal		object			SLB					= null;
		[ NonSerialized ] internal		object			TLB					= null;

		#endregion
	
		#endregion

		#endregion
		#region Constructors

		public Sector()
		{
			Init();
		}
		/// <summary>
		/// Resolves the axis index from the owner's TV list. Without an axis or an owner the index
		/// stays 0, so YEC can fetch axis 0 later.
		/// </summary>
		public Sector( ViewPolar owner, AxisPolar axisPolar )
			:base( owner )
		{
			FP = axisPolar;
			if( axisPolar != null && owner != null )
				m_iAssignPolarAxisIndex = owner.TV.IndexOf( axisPolar );
			else
				m_iAssignPolarAxisIndex = 0;
			Init();
		}
		/// <summary>
		/// Shared by both constructors. It creates the default fill, title and border style and the
		/// legend mouse object XV.
		/// </summary>
		void Init()
		{
			InitFill();
			InitTitle();
			InitLineStyles();

			XV = new LegendBoxMouseObject( this );
		}

		#endregion
		#region FindReferences

		/// <summary>
		/// Restores links to this sector and reports whether anything changed. If FP is missing but
		/// a non-negative index is kept, the axis is fetched from TV. A null O returns false before
		/// any style is touched. A null title, fill or border style is recreated with defaults, and
		/// that counts as a change.
		/// </summary>
		internal override bool YEC( JE A )
		{
			bool bValuesChanged = base.YEC( A );

			if( 0 <= m_iAssignPolarAxisIndex && FP == null )
			{
				if( O == null )
				{
					return false;
				}
				IZ = true;
				FP = O.m_viewPolar.TV[ m_iAssignPolarAxisIndex ];
				bValuesChanged = true;
			}
			if( m_title != null )
				bValuesChanged |= m_title.YEC( this );
			else
			{
				InitTitle();
				bValuesChanged = true;
			}
			if( m_fill != null )
				bValuesChanged |= m_fill.YEC( this );
			else
			{
				InitFill();
				bValuesChanged = true;
			}
			if( m_lineStyleBorder != null )
				bValuesChanged |= m_lineStyleBorder.YEC( this );
			else
			{
				InitLineStyles();
				bValuesChanged = true;
			}
			return bValuesChanged;
		}

		#endregion
		#region DeSerialization

		/// <summary>
		/// Non-serialized fields come back as defaults, so the cached radii, center, bounds, title
		/// anchor and legend mouse object are rebuilt here. Clipping is forced on regardless of the
		/// stored value. FP is left for YEC to restore.
		/// </summary>
		[OnDeserialized()]
		protected void OnDeserialized( StreamingContext context )
		{
			m_bClipInsideGraph = true; // back compatibility.
			IZ = true;
			m_pointCenter = new PointFloat( -1, -1 );
			KLB = new RectangleF();
			m_dBeginRadius = -1;
			m_dEndRadius = -1;
			m_dRadius = -1;
			XV = new LegendBoxMouseObject( this );
			LLB = new PointFloat();
		}

		#endregion
		#region Dispose

		/// <summary>
		/// Owned styles, title and legend data are disposed only when disposing is true, but the
		/// references are cleared in both cases.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				#region Dispose fill styles.
				if( m_fill != null )
					m_fill.Dispose();

				if( m_fillLegendIcon != null )
					m_fillLegendIcon.Dispose();
				#endregion
				#region Dispose line styles.
				if( m_lineStyleBorder != null )
					m_lineStyleBorder.Dispose();
				#endregion
				#region Dispose titles.
				if( m_title != null )
					m_title.Dispose();
				#endregion
				if( XV != null )
					XV.Dispose();

				DisposeLegendDrawData();
			}
			m_fill = null;
			m_fillLegendIcon = null;
			m_title = null;
			m_lineStyleBorder = null;
			YV = null;

			base.Dispose( disposing );
		}

		#endregion

		#region IDrawDataDisposable Members

		void IDrawDataDisposable.DisposeDrawData()
		{
			DisposeDrawData();
		}
		/// <summary>Frees the sector's draw data (DisposeDrawData), under the polar view's name.</summary>
		internal void QEC()
		{
			DisposeDrawData();
		}

		/// <summary>
		/// Releases the fill and border draw data and the fill's own draw data, then sets IZ, the
		/// flag that GHC clears after building these objects.
		/// </summary>
		internal void DisposeDrawData()
		{
			DrawData.DisposeAndNull( ref SLB );
			DrawData.DisposeAndNull( ref TLB );

			if( m_fill != null )
				m_fill.DisposeDrawData();

			IZ = true;
		}
		/// <summary>
		/// Besides freeing the legend draw data and icon fill, it empties both rectangles on XV.
		/// </summary>
		internal void DisposeLegendDrawData()
		{
			DrawData.Dispose( YV );
			DrawData.Dispose( ILB );
			if( m_fillLegendIcon != null )
				m_fillLegendIcon.Dispose();
			YV = null;
			m_fillLegendIcon = null;
			ILB = null;

			if( XV != null )
			{
				XV.C	= Rectangle.Empty;
				XV.A	= Rectangle.Empty;
			}
		}
		/// <summary>
		/// Disposes any previous title, then builds a hidden default title with black text, an
		/// inactive shadow with a 1,1 offset and text taken from HM.C.
		/// </summary>
		void InitTitle()
		{
			if( m_title != null )
				m_title.Dispose();
			m_title = new PolarSectorTitle( this, DB.JB );
			m_title.m_shadow.YEC( m_title );
			m_title.m_bVisible = false;
			m_title.m_strTitleText = HM.C(55496);
			m_title.m_dAngle = 0;
			m_title.m_color = Color.Black;
			m_title.m_shadow.m_color = Color.FromArgb( 200, Color.Black );
			m_title.m_shadow.m_style = TextShadowStyle.Off;
			m_title.m_shadow.m_offset.m_iX = 1;
			m_title.m_shadow.m_offset.m_iY = 1;
		}
		/// <summary>
		/// The old title is disposed only when a different object is passed, so setting the same
		/// title again keeps it alive. A null title is stored as is, and YEC later replaces it with
		/// a default.
		/// </summary>
		void SetTitle( PolarSectorTitle aTitle )
		{
			if( m_title != null && m_title != aTitle )
				m_title.Dispose();
			m_title = aTitle;
			if( m_title != null )
				m_title.YEC( this );
		}
		/// <summary>
		/// Disposes any previous fill, then installs a solid default fill whose color has alpha
		/// 200.
		/// </summary>
		void InitFill()
		{
			if( m_fill != null )
				m_fill.Dispose();
			m_fill = new Fill( this );
			m_fill.m_color = Color.FromArgb( 200, 253, 178, 76 );
			m_fill.m_colorGradient = Color.FromArgb( 150, Color.Gray );
			m_fill.m_enumGradientFillType = GradientFill.Solid;
		}
		/// <summary>
		/// Returns early when given the current fill, so that fill is not disposed by its own
		/// reassignment.
		/// </summary>
		void SetFill( Fill aFill )
		{
			if( m_fill == aFill )
				return;
			if( m_fill != null )
				m_fill.Dispose();
			m_fill = aFill;
			if( m_fill != null )
				m_fill.YEC( this );
		}
		/// <summary>
		/// Disposes any previous border style, then installs a default border style 1 pixel wide.
		/// </summary>
		void InitLineStyles()
		{
			if( m_lineStyleBorder != null )
				m_lineStyleBorder.Dispose();
			m_lineStyleBorder = new LineStyle( this );
			m_lineStyleBorder.m_fWidth = 1f;
		}
		/// <summary>
		/// Disposes the old style only when a different object is passed, then binds the new one
		/// through YEC.
		/// </summary>
		void SetBorderline( LineStyle aLineStyle )
		{
			if( m_lineStyleBorder != null && m_lineStyleBorder != aLineStyle )
				m_lineStyleBorder.Dispose();
			m_lineStyleBorder = aLineStyle;
			if( m_lineStyleBorder != null )
				m_lineStyleBorder.YEC( this );
		}

		#endregion
		#region Mouse helpers

		/// <summary>
		/// While M is set, a change coming from a point, line, fill or axis-title style gets bits
		/// 0x20 and 0x40 added to its property id. Every call is forwarded with this sector as the
		/// sender.
		/// </summary>
		internal override void WEC( object sender, object aChangedProperty, uint aPropId, string sText )
		{
			if( M != null && ( aChangedProperty is PointShapeStyle || aChangedProperty is LineStyle || aChangedProperty is Fill || aChangedProperty is RoundAxisTitle ) )
			{
				aPropId |= 0x20;
				aPropId |= 0x40;
			}
			base.WEC( this, aChangedProperty, aPropId, sText );
		}
		/// <summary>Owner view.</summary>
		[Browsable(false)]
		[Description("Owner view.")]
		public ViewPolarBase OwnerView
		{
			// The as cast returns null when M is not a ViewPolarBase.
			get
			{
				return M as ViewPolarBase;
			}
		}

		#endregion
		#region Mouse events

		/// <summary>
		/// Dereferences s, so converting a null sector throws NullReferenceException.
		/// </summary>
		public static implicit operator LegendBoxMouseObject( Sector s )
		{
			return s.XV;
		}

		LegendBoxMouseObject ILegendBoxMouseObject.GetAsLegendBoxMouseObject()
		{
			return XV;
		}
		public void Clear()
		{
		}
		#region set proper cursor.
		/// <summary>Set helper cursor.</summary>
		public override void SetProperCursor()
		{
			// Hand cursor while dragging, horizontal split cursor while resizing, default cursor
			// otherwise.
			if( LO == ObjectMouseState.Drag )
				SetChartCursor( System.Windows.Forms.Cursors.Hand );
			else if( LO == ObjectMouseState.Resize )
				SetChartCursor( MouseCursors.HSplit );
			else
				SetChartCursor( MouseCursors.Default );
		}
		#endregion
		/// <summary>
		/// Handles one mouse event and returns true when LO differs from MO afterward. If O or
		/// O.m_rd is null, or clipping is on and the event is flagged bExecutedAnywhere, it sets
		/// Idle and returns false. Otherwise base.EFC runs first and the switch acts on the state
		/// it leaves.
		/// </summary>
		internal override bool EFC( MouseEventArgs e, MouseEventType type, MB aModifierKeys, bool bExecutedInOtherObject, bool bExecutedAnywhere, bool bMouseLeftControl )
		{
			if( O == null || O.m_rd == null || ( ClipInsideGraph && bExecutedAnywhere ) )
			{
				LO = ObjectMouseState.Idle;
				return false;
			}

			base.EFC( e, type, aModifierKeys, bExecutedInOtherObject, bExecutedAnywhere, bMouseLeftControl );
			switch( LO )
			{
				case ObjectMouseState.Selecting:
					double dMouseAngle;
					// Records the drag origin: the first out value of QJE at the mouse position,
					// plus both current radian angles.
					FP.QJE( m_iMouseX, m_iMouseY, FP.EXB / 2, out m_dDragStartMouseAngle, out dMouseAngle, false );
					m_dDragStartBeginAngle	= m_dBeginAngle;
					m_dDragStartEndAngle	= m_dEndAngle;
					break;
				case ObjectMouseState.Drag:
					double dNewMouseAngle = 0;
					double dNewMouseAmplitude;
					FP.QJE( m_iMouseX, m_iMouseY, FP.EXB / 2, out dNewMouseAngle, out dNewMouseAmplitude, false );
					// Both angles shift by the same delta, so the span stays fixed. For example,
					// an origin at 0.5 rad, a mouse now at 0.7 rad and a start sector of 0..0.1745
					// rad give 0.2..0.3745 rad, about 11.46..21.46 degrees.
					double dMouseAngleDelta = dNewMouseAngle - m_dDragStartMouseAngle;
					m_dBeginAngle			= m_dDragStartBeginAngle + dMouseAngleDelta;
					m_dEndAngle				= m_dDragStartEndAngle + dMouseAngleDelta;
					m_dBeginAngleUI			= MathRoutines.RadiansAsDegrees( m_dBeginAngle );
					m_dEndAngleUI			= MathRoutines.RadiansAsDegrees( m_dEndAngle );
					NO = true;
					break;
				case ObjectMouseState.Release:
					// Release returns to Idle unless ZO is set.
					if( !ZO )
						LO = ObjectMouseState.Idle;
					break;
			}
			if( !bExecutedInOtherObject )
				SetProperCursor();

			if( MO != LO )
				NO = true;
			return MO != LO;
		}
		/// <summary>
		/// Forces Idle without reporting a change or updating the cursor.
		/// </summary>
		internal void AGC()
		{
			LO = ObjectMouseState.Idle;
		}

		/// <summary>
		/// Polar hit test. It returns false without an axis or when hidden, and scales DIP input to
		/// pixels if asked. With InnerCircle clipping, it rejects amplitudes beyond the axis's
		/// inner limit, taking axis reversal into account. It then requires the sector amplitude
		/// range and the angle range to hold.
		/// </summary>
		public override bool IsMouseOver( int x, int y, bool useDIP = false )
		{
			if( FP == null || ! m_bVisible )
				return false;

			if( useDIP )
			{
				ScaleDIPToPixels( ref x, ref y );
			}

			double dMouseAngle;
			double dMouseAmplitude;
			FP.QJE( x, y, FP.EXB / 2, out dMouseAngle, out dMouseAmplitude, false );
			if( ( m_CenterClipping == CenterClipping.InnerCircle && !FP.m_bAmplitudeReversed && dMouseAmplitude < FP.m_dMinAmplitude ) 
				|| ( m_CenterClipping == CenterClipping.InnerCircle && FP.m_bAmplitudeReversed && dMouseAmplitude > FP.m_dMaxAmplitude  ) )
				return false;

			bool bAmplitudeOk = m_dMinAmplitude <= dMouseAmplitude && dMouseAmplitude <= m_dMaxAmplitude;
			// A span within m_dRoundingAccuracy of a full turn, in either direction, accepts any
			// angle, so only the amplitude decides.
			if( ( m_dEndAngle - m_dBeginAngle ) >= ( MathRoutines.c_2PI - m_dRoundingAccuracy ) ||
				( m_dEndAngle - m_dBeginAngle ) <= ( -MathRoutines.c_2PI + m_dRoundingAccuracy ) )
				return bAmplitudeOk;
				
			// C# % keeps the sign of the dividend, so negative results get 2π added. For example,
			// -0.5 rad becomes 5.7832.
			double dBeginAngle2PI = m_dBeginAngle % MathRoutines.c_2PI;
			double dEndAngle2PI = m_dEndAngle % MathRoutines.c_2PI;
			dBeginAngle2PI = dBeginAngle2PI < 0 ? dBeginAngle2PI + MathRoutines.c_2PI : dBeginAngle2PI;	
			dEndAngle2PI = dEndAngle2PI < 0 ? dEndAngle2PI + MathRoutines.c_2PI : dEndAngle2PI;
			double dBeginAngleUI = m_dBeginAngleUI;
			double dEndAngleUI = m_dEndAngleUI;
			// Normalized end below normalized begin. For begin 350 and end 370 degrees (about
			// 6.109 and 0.1745 rad) the degree values increase, so 355 or 5 degrees is inside and
			// 180 degrees is outside. If the degree values decrease instead, only angles between
			// end and begin count.
			if( dEndAngle2PI < dBeginAngle2PI )
			{
				if( dBeginAngleUI < dEndAngleUI )
				{
					if( bAmplitudeOk )
					{
						if( (dBeginAngle2PI <= dMouseAngle && dMouseAngle <= dEndAngle2PI)
							|| ( dBeginAngle2PI <= dMouseAngle && dMouseAngle >= dEndAngle2PI )
							|| ( dBeginAngle2PI >= dMouseAngle && dMouseAngle <= dEndAngle2PI )
							)
							return true;
							return false;
					}
					else 
						return false;
				}
				else  
					return bAmplitudeOk && ( dBeginAngle2PI >= dMouseAngle && dMouseAngle >= dEndAngle2PI );
			}
			else
			{
				// Normalized end not below begin, but the degree values decrease. For begin 10 and
				// end -10 degrees (0.1745 and 6.109 rad), angles at or below 0.1745 or at or above
				// 6.109 are inside.
				if( dBeginAngleUI > dEndAngleUI )
				{
					if( bAmplitudeOk )
					{
						if( ( dBeginAngle2PI >= dMouseAngle && dMouseAngle >= dEndAngle2PI )
							|| ( dBeginAngle2PI >= dMouseAngle && dMouseAngle <= dEndAngle2PI )
							|| ( dBeginAngle2PI <= dMouseAngle && dMouseAngle >= dEndAngle2PI )
							)
							return true;
						else
							return false;
					}
					else 
						return false;
				}
				else
					return bAmplitudeOk && dBeginAngle2PI <= dMouseAngle && dMouseAngle <= dEndAngle2PI;
			}
		}

		#endregion
		#region Drawables

		/// <summary>
		/// Builds draw data for the current geometry. It returns untouched when FP or O is missing,
		/// or when FP.EXB, whose half is the radius, is below 1. Steps in order: amplitude bounds
		/// to pixel radii, border widening, angles mapped through the axis rotation and direction,
		/// fill into SLB, border from the fill outline into TLB, then the title anchor LLB, and
		/// finally clearing IZ.
		/// </summary>
		internal void GHC()
		{
			if( FP == null || O == null )
				return;

			if( FP.EXB < 1 )
				return;

			m_pointCenter = FP.DrawCenter;
			m_dRadius = FP.EXB / 2;
			double dRadiusMin = 0;
			double dRadiusMax = 0;

			#region Calc radi
			if( FP != null )
			{
				double dAmplitudeLowRangeEnd	= 0;
				double dAmplitudeHighRangeEnd	= 0;
				FP.OJE( out dAmplitudeLowRangeEnd, out dAmplitudeHighRangeEnd );
				// Chooses the two amplitudes for the radii from axis reversal and
				// m_CenterClipping. InnerCircle limits them by the axis amplitude limit, Center
				// limits them by a value derived from m_dRadius and the axis range end, and any
				// other mode uses the sector's own amplitudes.
				if( FP.m_bAmplitudeReversed )
				{
					if( m_CenterClipping == CenterClipping.InnerCircle )
					{
						dRadiusMax	= Math.Min( m_dMaxAmplitude, FP.m_dMaxAmplitude );
						dRadiusMin	= Math.Min( m_dMinAmplitude, FP.m_dMaxAmplitude );
					}
					else if( m_CenterClipping == CenterClipping.Center )
					{
						dRadiusMax = Math.Min( m_dMaxAmplitude, m_dRadius / dAmplitudeHighRangeEnd + FP.m_dMinAmplitude );
						dRadiusMin = Math.Min( m_dMinAmplitude, m_dRadius / dAmplitudeHighRangeEnd + FP.m_dMinAmplitude );
					}
					else
					{
						dRadiusMax = m_dMaxAmplitude;
						dRadiusMin = m_dMinAmplitude;
					}
				}
				else
				{
					if( m_CenterClipping == CenterClipping.InnerCircle )
					{
						dRadiusMax = Math.Max( m_dMinAmplitude, FP.m_dMinAmplitude );
						dRadiusMin = Math.Max( m_dMaxAmplitude, FP.m_dMinAmplitude );
					}
					else if( m_CenterClipping == CenterClipping.Center )
					{
						dRadiusMax = Math.Max( m_dMinAmplitude, m_dRadius / -dAmplitudeHighRangeEnd + FP.m_dMaxAmplitude );
						dRadiusMin = Math.Max( m_dMaxAmplitude, m_dRadius / -dAmplitudeHighRangeEnd + FP.m_dMaxAmplitude );
					}
					else
					{
						dRadiusMax = m_dMinAmplitude;
						dRadiusMin = m_dMaxAmplitude;
					}
				}
				// The begin radius uses dRadiusMax at the begin angle and the end radius uses
				// dRadiusMin at the end angle, each measured as pixel distance from the center to
				// the point FP.PJE returns.
				m_dBeginRadius = m_pointCenter.DistanceTo( FP.PJE( m_dBeginAngle, dRadiusMax, false ) );
				m_dEndRadius = m_pointCenter.DistanceTo( FP.PJE( m_dEndAngle, dRadiusMin, false ) );
			}
			#endregion

			#region Border
			#region Calc angular enlargements for border

			double dBeginAngleOffset = 0;
			double dEndAngleOffset = 0;

			double dBeginAngle = m_dBeginAngle;
			double dEndAngle = m_dEndAngle;

			// For a positive width under the shown amplitude condition, Inner moves the radii
			// inward by half the width and narrows both angles by atan(half width / radius), and
			// Outer does the reverse. For example, width 2 with begin radius 50 gives Inner 51 and
			// an offset of atan(1/51) ≈ 0.0196 rad.
			double dBorderWidth = m_lineStyleBorder.m_fWidth;
			if( m_lineStyleBorder.m_fWidth > 0 )
			{
				if( !FP.m_bAmplitudeReversed && m_dMaxAmplitude >= dRadiusMax || FP.m_bAmplitudeReversed && m_dMinAmplitude <= dRadiusMax )
				{
					switch( m_edgeStyle )
					{
						case BorderStyle.Inner:
							m_dBeginRadius = m_dBeginRadius + dBorderWidth / 2;
							m_dEndRadius = m_dEndRadius - dBorderWidth / 2;
							dBeginAngleOffset	= Math.Atan( dBorderWidth / 2 / m_dBeginRadius );
							dEndAngleOffset		= Math.Atan( dBorderWidth / 2 / m_dEndRadius );
							break;
						case BorderStyle.Outer:
							m_dBeginRadius = m_dBeginRadius	- dBorderWidth / 2;
							m_dEndRadius = m_dEndRadius	+ dBorderWidth / 2;
							dBeginAngleOffset	= -Math.Atan( dBorderWidth / 2 / m_dBeginRadius );
							dEndAngleOffset		= -Math.Atan( dBorderWidth / 2 / m_dEndRadius );
							break;
						default:
							break;
					}
				}
			}
			// Screen angles add the axis rendered angle, with the sector angles negated for a
			// reversed axis, then are swapped so begin ≤ end. For example, a reversed axis at 0
			// with 0..0.1745 gives 0 and -0.1745, swapped to -0.1745..0.
			if( FP.m_bReversed )
			{
				dBeginAngle	= -m_dBeginAngle + FP.m_dAngularAxisRenderedAngleRad;
				dEndAngle	= -m_dEndAngle + FP.m_dAngularAxisRenderedAngleRad;
			}
			else
			{
				dBeginAngle	= m_dBeginAngle + FP.m_dAngularAxisRenderedAngleRad;
				dEndAngle	= m_dEndAngle + FP.m_dAngularAxisRenderedAngleRad;
			}
			if( dEndAngle < dBeginAngle )
			{
				double dTmpAngle	= dBeginAngle;
				dBeginAngle			= dEndAngle;
				dEndAngle			= dTmpAngle;
			}
			#endregion
			#endregion
			#region Fill area

			PointFloat[] points = null;
			Color colorFill = m_fill.m_color;
			// Any non-Idle state swaps the fill color: Blink increments O.ar and uses O.ad, and
			// Simple uses the default highlight color.
			if( LO != MouseItemBase.ObjectMouseState.Idle )
			{
				if( m_mouseHighlight == MouseOverHighlight.Blink )
				{
					O.ar++;
					colorFill = O.ad;
				}
				else if( m_mouseHighlight == MouseOverHighlight.Simple )
					colorFill = DefaultColors.SimpleHighlightGradient;
			}

			DrawData.DisposeAndNull( ref TLB );
			double ClipToRadius_2;
			double ClipToRadius_1;
			// With clipping, both radii are capped at ZU. For example, radii 40..120 with ZU 100
			// give 40..100 and a difference of 60.
			if( m_bClipInsideGraph )
			{
				double MaxPlotRadius = FP.m_ViewBase.ZU;
				ClipToRadius_2 = Math.Min( m_dEndRadius, MaxPlotRadius );
				ClipToRadius_1 = Math.Min( m_dBeginRadius, MaxPlotRadius );
			}
			else
			{
				ClipToRadius_2 = m_dEndRadius;
				ClipToRadius_1 = m_dBeginRadius;
			}
			double dRadiusDifference2 = ClipToRadius_2 - ClipToRadius_1;
			// Fill is built only when the capped span is not negative beyond the tolerance.
			// Otherwise points stays null and no border is built either.
			if( dRadiusDifference2 >= -m_dRoundingAccuracy )
			{
				// When the end radius was cut, the first call uses the uncapped radii only to fill
				// points and discards its bounds in noUse. The second call, with the capped
				// radius, writes KLB and its own outline to points2, so the border follows the
				// uncapped shape.
				if( m_bClipInsideGraph && ClipToRadius_2 != m_dEndRadius )
				{
					RectangleF noUse = new RectangleF();

					O.m_rd.MakeCircleSectorDrawData( m_pointCenter, dBeginAngle, dEndAngle, dBeginAngleOffset, dEndAngleOffset,
						m_dEndRadius,
						colorFill, colorFill,
						m_dEndRadius - m_dBeginRadius,
						ref points, ref noUse,
						ref SLB );
					PointFloat[] points2 = null;
					O.m_rd.MakeCircleSectorDrawData( m_pointCenter, dBeginAngle, dEndAngle, dBeginAngleOffset, dEndAngleOffset,
						ClipToRadius_2,
						colorFill, colorFill,
						dRadiusDifference2,
						ref points2, ref KLB,
						ref SLB );
				}
				else
				{
					O.m_rd.MakeCircleSectorDrawData( m_pointCenter, dBeginAngle, dEndAngle, dBeginAngleOffset, dEndAngleOffset,
						ClipToRadius_2,
						colorFill, colorFill,
						dRadiusDifference2,
						ref points,
						ref KLB,
						ref SLB );
				}
			}
			#endregion
			#region Border
			// The border needs fill outline points, a positive width, a style other than None and
			// the same amplitude condition as the widening step; otherwise TLB stays null.
			if( points != null && 0 < dBorderWidth && m_edgeStyle != BorderStyle.None )
			{
				if( !FP.m_bAmplitudeReversed && m_dMaxAmplitude >= dRadiusMax || FP.m_bAmplitudeReversed && m_dMinAmplitude <= dRadiusMax )
				{
					TLB = O.m_rd.MakeLineDrawData( points, false, (float)dBorderWidth, m_lineStyleBorder.m_enumPattern, m_lineStyleBorder.m_iPatternScale, m_lineStyleBorder.m_enumAntiAliasing, m_lineStyleBorder.m_color.ToArgb(), (LineJointMitering)m_lineStyleBorder.KO, true, false );
				}
				else
					TLB = null;
			}
			else
				TLB = null;
			#endregion
			#region Title placement

			// Title anchor: the midpoint of the screen angles, at m_iRadialOffsetPercentage
			// percent of the end radius. Y is subtracted because screen Y grows downward. The
			// anchor is then shifted by half the text size along the angle and moved by the
			// title's point offset. For example, angle 0, end radius 100 and 50 percent give
			// center.X + 50, plus half the text width.
			double BeginAngleInRadians = dBeginAngle + ( dEndAngle - dBeginAngle ) / 2;
			BeginAngleInRadians = BeginAngleInRadians % MathRoutines.c_2PI;
			Size TxtSize	= O.BG( m_title.m_strTitleText, m_title.m_font ).Size;
			float X			= m_pointCenter.X + (int)( m_dEndRadius * m_title.m_iRadialOffsetPercentage / 100.0 * Math.Cos( BeginAngleInRadians ) );
			float Y			= m_pointCenter.Y - (int)( m_dEndRadius * m_title.m_iRadialOffsetPercentage / 100.0 * Math.Sin( BeginAngleInRadians ) );
			if( BeginAngleInRadians < 0 )
				BeginAngleInRadians = BeginAngleInRadians + MathRoutines.c_2PI;
			X += (int)( Math.Cos( BeginAngleInRadians ) * TxtSize.Width / 2 );
			Y += (int)( Math.Sin( BeginAngleInRadians ) * TxtSize.Height / 2 );
			LLB = new PointFloat( X, Y );
			LLB.X += m_title.m_pointOffset.X;
			LLB.Y += m_title.m_pointOffset.Y;
			#endregion

			IZ = false;
		}
		#endregion


		#region ToString

		public override string ToString()
		{
			return "";
		}

		#endregion

		#region Properties

		/// <summary>Edge style.</summary>
		[DefaultValue( BorderStyle.None )]
		[Description( "Border location relative to sector edge." )]
		public BorderStyle BorderLocation
		{
			get
			{
				return m_edgeStyle;
			}
			set
			{
				m_edgeStyle = value;
				WEC( this, this, 32u, "" );
			}
		}
		/// <summary>Index of polar axis assigned to this series.</summary>
		[DefaultValue( typeof( int ), "0" )]
		[Description( "Index of polar axis assigned to this series." )]
		public int AssignPolarAxisIndex
		{
			get
			{
				return m_iAssignPolarAxisIndex;
			}
			// Applied only while M is set, otherwise the value is ignored. -1 detaches the axis,
			// an index within TV picks that axis, and any other value throws. A change is reported
			// only when the axis object changes, and the stored index becomes -1 whenever FP ends
			// up null.
			set
			{
				if( M != null )
				{
					AxisPolar oldAxis = FP;
					if( value == -1 )
						FP = null;
					else if( 0 <= value && value < O.m_viewPolar.TV.Count )
						FP = O.m_viewPolar.TV[ value ];
					else
						throw new Exception( HM.C(55509) );
					if( FP != oldAxis )
						WEC( this, this, 96u, "" );
					m_iAssignPolarAxisIndex = FP != null ? value : -1 ;
				}
			}
		}
		#region UI Elements

		/// <summary>Sector title.</summary>
		[Description( "Sector title." )]
		public PolarSectorTitle Title
		{
			get
			{
				return m_title;
			}
			set
			{
				SetTitle( value );
				WEC( this, this, 0u, "" );
			}
		}
		/// <summary>Fill.</summary>
		[Description( "Fill." )]
		public Fill Fill
		{
			get
			{
				return m_fill;
			}
			set
			{
				SetFill( value );
				WEC( this, this, 96u, "" );
			}
		}
		/// <summary>Borderline style.</summary>
		[Description( "Borderline style." )]
		public LineStyle BorderlineStyle
		{
			get
			{
				return m_lineStyleBorder;
			}
			set
			{
				SetBorderline( value );
				WEC( this, this, 32u, "" );
			}
		}

		#endregion
		/// <summary>Sector begin angle.</summary>
		[DefaultValue( typeof( double ), "0" )]
		[Description( "Sector begin angle." )]
		public double BeginAngle
		{
			get
			{
				return m_dBeginAngleUI;
			}
			// Stores degrees and derives radians, so 90 becomes about 1.5708. The radian value is
			// what GHC and IsMouseOver use.
			set
			{
				m_dBeginAngleUI = value;
				m_dBeginAngle = MathRoutines.DegreesAsRadians( value );
				WEC( this, this, 32u, "" );
			}
		}
		/// <summary>Sector end angle.</summary>
		[DefaultValue( typeof( double ), "10" )]
		[Description( "Sector end angle." )]
		public double EndAngle
		{
			get
			{
				return m_dEndAngleUI;
			}
			// Same pairing as BeginAngle: degrees are stored for the property and the radian copy
			// drives geometry.
			set
			{
				m_dEndAngleUI = value;
				m_dEndAngle = MathRoutines.DegreesAsRadians( value );
				WEC( this, this, 32u, "" );
			}
		}
		/// <summary>Sector min amplitude.</summary>
		[DefaultValue( typeof( double ), "0" )]
		[Description( "Sector min amplitude." )]
		public double MinAmplitude
		{
			get
			{
				return m_dMinAmplitude;
			}
			set
			{
				m_dMinAmplitude = value;
				WEC( this, this, 32u, "" );
			}
		}
		/// <summary>Sector max amplitude.</summary>
		[DefaultValue( typeof( double ), "10" )]
		[Description( "Sector max amplitude." )]
		public double MaxAmplitude
		{
			get
			{
				return m_dMaxAmplitude;
			}
			set
			{
				m_dMaxAmplitude = value;
				WEC( this, this, 32u, "" );
			}
		}
		/// <summary>Is the sector behind series or on front of it.</summary>
		[DefaultValue( true )]
		[Description( "Is the sector behind series or on front of it." )]
		public bool Behind
		{
			get
			{
				return m_bIsBehind;
			}
			set
			{
				m_bIsBehind = value;
				WEC( this, this, 0u, "" );
			}
		}

		/// <summary>Is the series visible.</summary>
		[DefaultValue( true )]
		[Description( "Is the series visible." )]
		public bool Visible{ get{ return m_bVisible; } set{ m_bVisible = value; WEC( this, this, 0u, "" ); } }

		/// <summary>Enlists the series title text in Legend box of the chart.</summary>
		[DefaultValue( true )]
		[Description( "Enlists the series title text in Legend box of the chart." )]
		public bool ShowInLegendBox{ get{ return m_bShowInLegendBox; } set{ m_bShowInLegendBox = value; WEC( this, this, 16u, "" ); } }

		/// <summary>Defines if the sector is drawn outside the main chart circle.</summary>
		[DefaultValue( true )]
		[Description( "Defines if the sector is drawn outside the main chart circle." )]
		public bool ClipInsideGraph
		{
			get
			{
				return m_bClipInsideGraph;
			}
			set
			{
				if( SetClipInsideGraph( value ) )
				{
					WEC( this, this, 0u, "" );
				}
			}
		}

		/// <summary>
		/// Returns false and leaves IZ alone when the value is unchanged, so ClipInsideGraph
		/// reports only real changes.
		/// </summary>
		bool SetClipInsideGraph( bool A )
		{
			if( A == m_bClipInsideGraph )
			{
				return false;
			}

			m_bClipInsideGraph = A;
			IZ = true;

			return true;
		}

		/// <summary>Defines how the sector should be clipped at the center of the graph.</summary>
		[DefaultValue( CenterClipping.Center )]
		[Description( "Defines how the sector should be clipped at the center of the graph." )]
		public CenterClipping CenterClipping
		{
			get
			{
				return m_CenterClipping;
			}
			set
			{
				if( SetCenterClipping( value ) )
				{
					WEC( this, this, 0u, "" );
				}
			}
		}

		/// <summary>
		/// Like SetClipInsideGraph: a real change sets IZ and returns true so the property setter
		/// reports it.
		/// </summary>
		bool SetCenterClipping( CenterClipping A )
		{
			if( A == m_CenterClipping )
			{
				return false;
			}

			m_CenterClipping = A;
			IZ = true;

			return true;
		}
		#endregion
		/// <summary>The polar axis the sector is drawn against (written for this build from its uses).</summary>
		[NonSerialized]
		internal AxisPolar FP;
	}
}
