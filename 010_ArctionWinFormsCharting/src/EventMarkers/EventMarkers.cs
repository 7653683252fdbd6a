using System;
using System.Windows.Forms;
using System.Drawing;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views.ViewSmith;
using Arction.RenderingEngine;
using System.ComponentModel;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.SeriesXY;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.EventMarkers
{
	/// <summary>
	/// Arguments for the ChartEventMarker.PostionChanged event.
	/// </summary>
	public class PositionChangedChartEventMarkerEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Chart event marker that has changed.
		/// </summary>
		public ChartEventMarker Marker;

		/// <summary>
		/// Chart event marker X position that has changed.
		/// </summary>
		public double X = double.NaN;
	}

	/// <summary>
	/// Arguments for the SeriesEventMarker.PostionChanged event.
	/// </summary>
	public class PositionChangedSeriesEventMarkerEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Series event marker that has changed.
		/// </summary>
		public SeriesEventMarker Marker;

		/// <summary>
		/// Chart event marker X position that has changed.
		/// </summary>
		public double X = double.NaN;
		/// <summary>
		/// Chart event marker Y position that has changed.
		/// </summary>
		public double Y = double.NaN;
		/// <summary>
		/// Cancel rendering of the marker.
		/// </summary>
		/// <remarks>False by default. Set to true to cancel rendering of <see cref="SeriesEventMarker"/> beind changed.</remarks>
		public bool CancelRendering = false;
	}

	/// <summary>
	/// Arguments for the position changed events of round event markers.
	/// </summary>
	public class RoundPositionChangedEventArgs<P, M> : ChartEventArgs where P : PointRound where M : RoundEventMarkerBase
	{
		/// <summary>
		/// Series event marker that has changed.
		/// </summary>
		public M Marker;

		/// <summary>
		/// New position.
		/// </summary>
		public virtual P NewPosition
		{
			// The setter is internal, so handlers read the position but cannot replace it.
			get { return m_newPosition; }
			internal set { m_newPosition = value; }
		}

		private P m_newPosition;

		/// <summary>
		/// Cancel rendering of the marker.
		/// </summary>
		/// <remarks>False by default. Set to true to cancel rendering of the marker beind changed.</remarks>
		public bool CancelRendering = false;
	}

	/// <summary>
	/// Event arguments for <see cref="PolarEventMarker"/>
	/// </summary>
	public class PolarPositionChangedEventArgs : RoundPositionChangedEventArgs<PointPolar, PolarEventMarker>
	{
	}

	/// <summary>
	/// Event arguments for <see cref="SmithEventMarker"/>
	/// </summary>
	public class SmithPositionChangedEventArgs : RoundPositionChangedEventArgs<PointSmith, SmithEventMarker>
	{
		/// <summary>
		/// New position.
		/// </summary>
		public override PointSmith NewPosition
		{
			get
			{
				//If default state, calculate the current position.
				//Otherwise the user has modified the position.
				if (base.NewPosition.m_bDefaultState)
				{
					double real = 0;
					double img = 0;

					// Without a marker or Smith view, the position falls back to real 0, imaginary
					// 0.
					if (Marker != null && Marker.SmithView != null)
					{
						// Reading this property also writes the computed values back into the
						// marker's real and imaginary fields.
						Marker.SmithView.CoordToValue(Marker.m_pointCenter.X, Marker.m_pointCenter.Y, out real, out img, false);
						Marker.m_dReal = real;
						Marker.m_dImg = img;
					}

					// The replacement point is created without the default flag, so later reads
					// return it unchanged.
					base.NewPosition = new PointSmith(real, img, null);
				}
				return base.NewPosition;
			}			
		}
	}

	/// <summary>
	/// Event marker common base class.
	/// </summary>
	[Serializable, TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Event marker common base class.")]
	public abstract partial class EventMarkerCommonBase<SYMBOL> : MouseMoveItem, IAdvRender
		where SYMBOL : ChartNode
	{
		#region Fields

		/// <summary>
		/// Render resources and drag state are excluded from serialization and rebuilt at run time.
		/// </summary>
		[NonSerialized]
		internal DrawData m_drawDataSymbol;
		internal EventMarkerTitle m_label;
		internal CenterClipping m_CenterClipping = CenterClipping.Center;
		internal bool m_bClipInsideGraph = true;
		internal PointIntXY m_offset;
		internal SYMBOL m_symbol;
		internal RectangleF m_rectSymbolPage0;
		/// <summary>
		/// Two symbol rectangles are kept. Hit testing succeeds if the point is inside either one.
		/// </summary>
		internal RectangleF m_rectSymbolPage1;
		[NonSerialized]
		internal int m_iXShiftPix;
		[NonSerialized]
		internal int m_iYShiftPix;
		[NonSerialized]
		internal int m_iSymbolXPix;
		[NonSerialized]
		internal int m_iSymbolYPix;
		[NonSerialized]
		internal object m_drawData;
		[NonSerialized]
		internal int m_iLastX;
		[NonSerialized]
		internal int m_iLastY;
		[NonSerialized]
		protected Cursor m_cursorDragging = MouseCursors.SizeWE;

		#endregion

		#region Ctor and dtor

		/// <summary>
		/// Default constructor.
		/// </summary>
		public EventMarkerCommonBase()
		{
			// The label, symbol and offset are created in that order. Derived classes supply the
			// symbol through the overridden CreateSymbol.
			Construct();
		}

		public EventMarkerCommonBase(IChartNode owner)
			: base(owner)
		{
			Construct();
		}

		private void Construct()
		{
			CreateLabel();

			CreateSymbol();

			CreateOffset();
		}
		#endregion

		#region IAdvRender members

		/// <summary>The symbol's look for drawing (the chart's marker drawing reads it; the marker kinds fill it).</summary>
		internal virtual global::A.IE SymbolData
		{
			get { return null; }
		}

		internal virtual Shape SymbolShape()
		{
			return ConvertShapeType();
		}

		/// <summary>
		/// SymbolShape under the name the series event marker overrides. Derived types must override one of the
		/// two. The base only reports a missing implementation and returns a placeholder.
		/// </summary>
		internal virtual Shape ConvertShapeType()
		{
			this.Owner.ChartAnnotation(MessageSeverity.Information, MessageType.MissingImplementation, this, ExceptionTexts.MethodNotImplemented, new System.Diagnostics.StackTrace().ToString());
			return Shape.Bitmap; //Should never happen.
		}

		internal virtual int SymbolTextureID
		{
			get;
			set;
		}

		#endregion

		#region Internal attribute methods

		protected virtual void CreateLabel()
		{
			if (m_label != null)
			{
				m_label.Dispose();
			}
			// Owner must be set before this runs, because the label is created with the owner's
			// engine wrapper.
			m_label = new EventMarkerTitle(this, Owner.EngineWrapper);

			//Reset default values of sub-objects.
			m_label.m_color = Color.White;
			m_label.m_enumHorizAlign = AlignmentHorizontal.Right;
			m_label.m_enumVertAlign = AlignmentVertical.Bottom;
			m_label.m_shadow.m_style = TextShadowStyle.Off;
		}

		protected virtual void CreateSymbol()
		{
		}

		protected virtual void CreateOffset()
		{
			if (m_offset != null)
			{
				m_offset.Dispose();
			}
			m_offset = new Charting.PointIntXY(this, 0, 0);
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				DisposeDrawData( true );
				if ( m_symbol != null )
				{
					m_symbol.Dispose();
				}
				if ( m_label != null )
				{
					m_label.Dispose();
				}
				if ( m_offset != null )
				{
					m_offset.Dispose();
				}
			}

			// The references are cleared even when not disposing, so that a finalizer pass drops
			// them.
			m_label = null;
			m_offset = null;
			m_cursorDragging = null;
			m_symbol = null;

			base.Dispose( disposing );
		}

		#endregion

		#region Public general methods

		#region IAdvRender Members

		void IAdvRender.DisposeDrawData()
		{
			DisposeDrawData( false );
		}

		internal virtual void DisposeDrawData( bool DisposeTextures = false )
		{
			//Invalidate rects.
			m_rectSymbolPage0 = RectangleF.Empty;
			m_rectSymbolPage1 = RectangleF.Empty;

			// A full dispose frees the draw data and the symbol texture; otherwise only the vertex
			// data is marked dirty and resources are kept.
			if ( DisposeTextures )
			{
				DrawData.DisposeAndNull( ref m_drawData );
			}
			else
			{
				(m_drawData as DrawData)?.MarkVertexDataDirty();
			}

			if(m_symbol is IAdvRender)
			{
				(m_symbol as IAdvRender)?.DisposeDrawData();
			}

			if ( DisposeTextures && 0 <= SymbolTextureID )
			{
				// The texture ID is passed by reference, so whatever value DisposeTexture leaves
				// is written back to the symbol.
				var id = SymbolTextureID;
				Owner.DisposeTexture( ref id );
				SymbolTextureID = id;
			}

			if ( m_label != null )
			{
				m_label.DisposeDrawData();
			}
			// Int32.MinValue marks the last position as unknown, so the next comparison always
			// sees a change.
			m_iLastX = Int32.MinValue;
			m_iLastY = Int32.MinValue;
		}

		#endregion

		#region OnDeserialized

		[System.Runtime.Serialization.OnDeserialized()]
		protected void OnDeserialized( System.Runtime.Serialization.StreamingContext context )
		{
			m_cursorDragging = MouseCursors.SizeWE;
		}
		#endregion

		#region Care properties

		/// <summary>
		/// Set label.
		/// </summary>
		internal void SetLabel(EventMarkerTitle pCL)
		{
			// The old label is disposed only if it is a different object, so assigning the same
			// label again keeps it alive. Passing null creates a default label.
			if (m_label != null && m_label != pCL)
			{
				m_label.Dispose();
			}
			m_label = pCL;
			if (m_label != null)
			{
				m_label.ApplyPropertyDependencyChanges(this);
			}
			else
			{
				CreateLabel();
			}
		}

		/// <summary>
		/// Set symbol.
		/// </summary>
		internal void SetSymbol(SYMBOL pPSS)
		{
			// Same ownership rule as SetLabel: the previous symbol is disposed unless it is
			// reassigned, and null creates a default symbol.
			if (m_symbol != null && m_symbol != pPSS)
			{
				m_symbol.Dispose();
			}
			m_symbol = pPSS;
			if (m_symbol != null)
			{
				m_symbol.ApplyPropertyDependencyChanges(this);
			}
			else
			{
				CreateSymbol();
			}
		}
		/// <summary>
		/// Set offset value.
		/// </summary>
		internal void SetOffset(PointIntXY pOff)
		{
			// Same ownership rule as SetLabel: the previous offset is disposed unless it is
			// reassigned, and null creates a default offset.
			if (m_offset != null && m_offset != pOff)
			{
				m_offset.Dispose();
			}
			m_offset = pOff;
			if (m_offset != null)
			{
				m_offset.ApplyPropertyDependencyChanges(this);
			}
			else
			{
				CreateOffset();
			}
		}

		/// <summary>
		/// Set clip.
		/// </summary>
		internal bool SetClip(bool b)
		{
			// Returns true only on an actual change, so callers can skip the rebuild otherwise.
			if (m_bClipInsideGraph != b)
			{
				m_bClipInsideGraph = b;
				return true;
			}
			return false;
		}
		#endregion

		internal virtual bool IsTitleStyle()
		{
			return HaveFlag();
		}

		internal virtual float GetHalfWidth()
		{
			return GetShapeWidth() / 2f;
		}

		internal virtual float GetHalfHeight()
		{
			return GetShapeHeight() / 2f;
		}

		/// <summary>
		/// The same under the names the series event marker overrides (whether the symbol is a flag, the full
		/// symbol size). Derived types must override one of each pair; the base only reports a missing
		/// implementation.
		/// </summary>
		internal virtual bool HaveFlag()
		{
			this.Owner.ChartAnnotation(MessageSeverity.Information, MessageType.MissingImplementation, this, ExceptionTexts.MethodNotImplemented, new System.Diagnostics.StackTrace().ToString());
			return false; //Should never happen.
		}

		internal virtual float GetShapeWidth()
		{
			this.Owner.ChartAnnotation(MessageSeverity.Information, MessageType.MissingImplementation, this, ExceptionTexts.MethodNotImplemented, new System.Diagnostics.StackTrace().ToString());
			return 0; //Should never happen.
		}

		internal virtual float GetShapeHeight()
		{
			this.Owner.ChartAnnotation(MessageSeverity.Information, MessageType.MissingImplementation, this, ExceptionTexts.MethodNotImplemented, new System.Diagnostics.StackTrace().ToString());
			return 0; //Should never happen.
		}

		/// <summary>Forgets where the symbol was drawn, so its bounds are measured again on the next frame.</summary>
		internal virtual void InvalidateBounds(bool negateSymbolOnly = false)
		{
			// Both pages' symbol rectangles are measured again on the next frame.
			m_rectSymbolPage0 = RectangleF.Empty;
			m_rectSymbolPage1 = RectangleF.Empty;
		}

		public override bool IsMouseOver(int x, int y, bool useDIP = false)
		{
			base.IsMouseOver(x, y, useDIP);
			// The incoming coordinates are converted to device-independent pixels so they match
			// the stored rectangles.
			if(useDIP)
				ToDIP(ref x, ref y);
			// The edges count as inside.
			if ((m_rectSymbolPage0.X <= x && x <= m_rectSymbolPage0.Right && m_rectSymbolPage0.Y <= y && y <= m_rectSymbolPage0.Bottom) ||
					(m_rectSymbolPage1.X <= x && x <= m_rectSymbolPage1.Right && m_rectSymbolPage1.Y <= y && y <= m_rectSymbolPage1.Bottom))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		internal override bool InternalMouseClick(MouseEventArgs e, MouseEventType clickType, MouseItemBase hittest, bool shift, bool ctrl, bool alt)
		{
			if (!m_bVisible || !m_bMouseInteraction)
			{
				return false;
			}

			// The hit test is replaced with None before passing to the base.
			return base.InternalMouseClick(e, clickType, MouseItemBase.None, shift, ctrl, alt);
		}

		/// <summary>
		/// Set item drag start position.
		/// </summary>
		protected override void SetItemDragStartPosition()
		{
			base.SetItemDragStartPosition();
			
			m_iLastClickX = m_iMouseX;
			m_iLastClickY = m_iMouseY;

			// Title-style symbols use a full half height vertically and no horizontal centring.
			// Other symbols add half of the half width and half height, which is a quarter of the
			// size.
			if (this.IsTitleStyle())
			{
				m_iXShiftPix = m_iSymbolXPix - m_iMouseX;
				m_iYShiftPix = (int)(m_iSymbolYPix - m_iMouseY + GetHalfHeight());
			}
			else
			{
				m_iXShiftPix = (int)(m_iSymbolXPix - m_iMouseX + GetHalfWidth() / 2);
				m_iYShiftPix = (int)(m_iSymbolYPix - m_iMouseY + GetHalfHeight() / 2);
			}

			if (m_drawData is DrawData)
			{
				(m_drawData as DrawData).MarkVertexDataDirty();
			}
		}

		/// <summary>
		/// Set item drag position.
		/// </summary>
		protected override void SetItemDragPosition(int x, int y, bool FinalPosition)
		{
			// The shift is added so that the position keeps the grab point rather than snapping to
			// the cursor.
			base.SetItemDragPosition(x + m_iXShiftPix, y + m_iYShiftPix, FinalPosition);
		}

		#region Apply property changes
		
		internal override bool ApplyPropertyDependencyChanges(ChartNode sender)
		{
			bool bNeedRedraw = base.ApplyPropertyDependencyChanges(sender);

			//Label
			if (m_label != null)
			{
				bNeedRedraw |= m_label.ApplyPropertyDependencyChanges(this);
			}

			// A missing symbol is recreated here instead of contributing to the redraw flag.
			if (m_symbol != null)
				bNeedRedraw |= m_symbol.ApplyPropertyDependencyChanges(this);
			else
				CreateSymbol();

			//Offset
			if (m_offset != null)
			{
				bNeedRedraw |= m_offset.ApplyPropertyDependencyChanges(this);
			}

			return bNeedRedraw;
		}

		/// <summary>A part's change report (its ChartNode.WEC) goes through PropChanged, which passes it on as
		/// coming from the marker.</summary>
		internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
		{
			PropChanged(sender, item, flags, name);
		}

		internal override void PropChanged(object sender, object child, uint changeFlag, string propName)
		{
			// Any property change invalidates cached vertices before the notification moves on.
			if (m_drawData is DrawData)
			{
				(m_drawData as DrawData).MarkVertexDataDirty();
			}
			base.PropChanged(this, child, changeFlag, propName);
		}
		#endregion
		#endregion

		#region Properties

		/// <summary>
		/// Defines if event marker is visible or not.
		/// </summary>
		[DefaultValue(true)]
		[Description("Defines if event marker is visible or not.")]
		public bool Visible
		{
			get
			{
				return m_bVisible;
			}
			set
			{
				m_bVisible = value;
				PropChanged(this, this, 0, ""); //Rebuild needed
			}
		}

		/// <summary>
		/// Event marker title label.
		/// </summary>
		[Description("Event marker title label.")]
		public EventMarkerTitle Label
		{
			get
			{
				return m_label;
			}
			set
			{
				SetLabel(value);
				PropChanged(this, this, 0, "");	//Rebuild scene.
			}
		}

		/// <summary>
		/// Marker symbol.
		/// </summary>
		[Description("Marker symbol.")]
		public SYMBOL Symbol
		{
			get
			{
				return m_symbol;
			}
			set
			{
				SetSymbol(value);
				PropChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Symbol offset from it's designated position.
		/// </summary>
		[Description("Symbol offset from it's designated position.")]
		public PointIntXY Offset
		{
			get
			{
				return m_offset;
			}
			set
			{
				SetOffset(value);
				PropChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Marker is clipped inside graph area.
		/// </summary>
		[Description("Marker is clipped inside graph area.")]
		[DefaultValue(true)]
		public bool ClipInsideGraph
		{
			get
			{
				return m_bClipInsideGraph;
			}
			set
			{
				if (SetClip(value))
				{
					PropChanged(this, this, 0, ""); //Rebuild scene.
				}
			}
		}
	
		#endregion
	}
}
