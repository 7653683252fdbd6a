/*
 * Holds the zoom and pan settings of a view: mouse-button actions, pan threshold, zoom factor, and
 * the line, fill and threshold sub-objects used to draw rectangle zoom in and zoom out. Both
 * constructors run Construct, which builds the default sub-objects through the Create helpers;
 * each helper disposes any existing instance before making a new one. Property setters go through
 * private Set methods, which dispose or re-own sub-objects with YEC(this), or rebuild the default
 * when given null. All three mouse-button setters share one routine, which refuses Zoom while any
 * X axis is sweeping.
 */
namespace Arction.WinForms.Charting.Views
{
	using System;
	using System.ComponentModel;
	using System.Runtime.Serialization;

	using Arction.WinForms.Charting;
	using Arction.WinForms.Charting.TypeConverters;
	using Arction.RenderingDefinitions;

	/// <summary>
	/// Zoom, pan options base.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Zoom, pan options base for ViewXY.")]
	public class ZoomPanOptionsBase : ChartNode
	{
		//Serialized memebers
		#region Serialized members

		//Properties
		internal  MouseButtonAction m_mouseButtonActionLeft = MouseButtonAction.Zoom;
		internal  MouseButtonAction m_mouseButtonActionMiddle = MouseButtonAction.Pan;
		internal  MouseButtonAction m_mouseButtonActionRight = MouseButtonAction.Pan;
		/// <summary>
		/// Defaults to 5 pixels; the MousePanThreshold setter raises negative values to 0.
		/// </summary>
		internal  int m_iMousePanThreshold = 5;
		/// <summary>
		/// Defaults to 2; the ZoomFactor setter raises anything below 0.001, such as 0 or -3, to
		/// 0.001.
		/// </summary>
		internal  double m_dZoomFactor = 2;
		internal  LineStyle m_zoomRectLine;
		internal  double m_dRailAngle = 20;
		internal  Fill m_zoomRectFill;
		internal  Fill m_zoomOutRectFill;
		/// <summary>
		/// Construct and CreateRectangleZoomingThreshold build this as a PointIntXY with 4 and 4.
		/// </summary>
		internal  PointIntXY m_rectangleZoomingThreshold;
		internal LineStyle m_zoomOutRectLine;
		internal bool m_bRectangleZoomAboutOrigin;
		#endregion
		//Non serialized members

		/// <summary>
		/// Is this object constructed
		/// </summary>
		bool Constructed = false;

		//Constructors
		#region public core type ZoomPanOptionsBase()
		/// <summary>
		/// Constructor.
		/// </summary>
		public ZoomPanOptionsBase()
		{
			// Construct must run exactly once per instance, because a second call throws.
			Construct();
		}

		#endregion

		#region public core type ZoomPanOptionsBase(ViewBase owner) : base(owner)
		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public ZoomPanOptionsBase(ViewBase owner):base(owner)
		{
			Construct();
		}

		#endregion

		#region protected virtual void Construct()
		/// <summary>
		/// Construct object.
		/// </summary>
		protected virtual void Construct()
		{
			// Guards against a second build of the same instance. Note that YEC also calls
			// Construct when the zoom rectangle line is missing.
			if(Constructed) throw new Exception(A.HM.C(35729));

			// The flag is set before any sub-object is created, so a later Construct call throws
			// even if a Create helper failed partway through.
			Constructed = true;

			// 
			// m_zoomRectLine
			// 
			CreateZoomRectLine();
			// 
			// m_zoomRectFill
			// 
			CreateZoomRectFill();
			// 
			// m_zoomOutRectFill
			// 
			CreateZoomOutRectFill();
			// 
			// m_rectangleZoomingThreshold
			// 
			if(m_rectangleZoomingThreshold != null)
				m_rectangleZoomingThreshold.Dispose();

			// Does the same as CreateRectangleZoomingThreshold: it disposes any previous threshold
			// and creates a new one with 4 and 4, owned by this node.
			m_rectangleZoomingThreshold = new PointIntXY(this, 4, 4);
			// 
			// m_zoomOutRectLine
			// 
			CreateZoomOutRectLine();
		}
		#endregion

		#region private void CreateZoomRectLine()
		/// <summary>
		/// Builds the default zoom-in rectangle border: the ZoomRectangle color, a small-dot
		/// pattern with scale 1, and width 1.5.
		/// </summary>
		private void CreateZoomRectLine()
		{
			if(m_zoomRectLine != null)
				m_zoomRectLine.Dispose();
			
			m_zoomRectLine = new LineStyle(this);
			m_zoomRectLine.m_color = DefaultColors.ZoomRectangle;
			m_zoomRectLine.m_enumPattern = LinePattern.SmallDot;
			m_zoomRectLine.m_fWidth = 1.5F;
			m_zoomRectLine.m_iPatternScale = 1;
		}
		#endregion
		#region private void CreateZoomRectFill()
		private void CreateZoomRectFill()
		{
			if(m_zoomRectFill != null)
				m_zoomRectFill.Dispose();

			m_zoomRectFill = new Fill(this);
			m_zoomRectFill.m_color = DefaultColors.ZoomRectangleFill;
			m_zoomRectFill.m_enumGradientFillType = GradientFill.Solid;
		}
		#endregion
		#region private void CreateZoomOutRectFill()
		/// <summary>
		/// The zoom-out fill starts with the same solid ZoomRectangleFill color as the zoom-in
		/// fill. It is a separate instance so that each fill can be changed or disposed on its own.
		/// </summary>
		private void CreateZoomOutRectFill()
		{
			if(m_zoomOutRectFill != null)
				m_zoomOutRectFill.Dispose();
				
			m_zoomOutRectFill = new Fill(this);
			m_zoomOutRectFill.m_color = DefaultColors.ZoomRectangleFill;
			m_zoomOutRectFill.m_enumGradientFillType = GradientFill.Solid;
		}
		#endregion
		#region private void CreateRectangleZoomingThreshold()
		private void CreateRectangleZoomingThreshold()
		{
			// 
			// m_rectangleZoomingThreshold
			// 
			if(m_rectangleZoomingThreshold != null)
				m_rectangleZoomingThreshold.Dispose();
			
			m_rectangleZoomingThreshold = new PointIntXY(this, 4, 4);
		}
		#endregion
		#region private void CreateZoomOutRectLine()
		/// <summary>
		/// The zoom-out border uses the same color and width as the zoom-in border, but it is solid
		/// with normal anti-aliasing instead of dotted.
		/// </summary>
		private void CreateZoomOutRectLine()
		{
			if(m_zoomOutRectLine != null)
				m_zoomOutRectLine.Dispose();
			
			m_zoomOutRectLine = new LineStyle(this);
			m_zoomOutRectLine.m_color = DefaultColors.ZoomRectangle;
			m_zoomOutRectLine.m_enumPattern = LinePattern.Solid;
			m_zoomOutRectLine.m_enumAntiAliasing = LineAntialias.Normal;
			m_zoomOutRectLine.m_fWidth = 1.5F;
		}
		#endregion

		//Destructors & Dispose
		#region protected override void Dispose(bool disposing)
		/// <summary>
		/// Dipose object.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			//---------- Standard operation
			//Dispose
			if(disposing)
			{
				//Dispose of subnodes
				if(m_rectangleZoomingThreshold != null) m_rectangleZoomingThreshold.Dispose();
				// Sub-objects are disposed only when disposing is true, but the references below
				// are cleared in both cases.
				if(m_zoomOutRectFill != null) m_zoomOutRectFill.Dispose();
				if(m_zoomOutRectLine != null) m_zoomOutRectLine.Dispose();
				if(m_zoomRectFill != null) m_zoomRectFill.Dispose();
				if(m_zoomRectLine != null) m_zoomRectLine.Dispose();
			}

			//Null all references from this to other objects.
			m_rectangleZoomingThreshold = null;
			m_zoomOutRectFill = null;
			m_zoomOutRectLine = null;
			m_zoomRectFill = null;
			m_zoomRectLine = null;
			
			// The base class is disposed last, after this node has let go of all its sub-objects.
			base.Dispose( disposing );
		}
		#endregion

		//Methods - Set subnode owners
		#region internal void QEC()
		internal void QEC()
		{
			// Passes QEC on to both fills, skipping any that is null. The line styles and
			// threshold are not included.
			if(this.m_zoomOutRectFill != null)
				this.m_zoomOutRectFill.QEC();
			if(this.m_zoomRectFill != null)
				this.m_zoomRectFill.QEC();
		}
		#endregion

		#region private void SetLeftMouseButtonAction(MouseButtonAction action)
		private void SetLeftMouseButtonAction(MouseButtonAction action)
		{
			SetMouseButtonAction(action, ref this.m_mouseButtonActionLeft);
		}
		#endregion
		#region private void SetRightMouseButtonAction (MouseButtonAction action)
		private void SetRightMouseButtonAction (MouseButtonAction action)
		{
			SetMouseButtonAction(action, ref this.m_mouseButtonActionRight);
		}
		#endregion
		#region private void SetMiddleMouseButtonAction(MouseButtonAction action)
		private void SetMiddleMouseButtonAction(MouseButtonAction action)
		{
			SetMouseButtonAction(action, ref this.m_mouseButtonActionMiddle);
		}
		#endregion
		#region private void SetMouseButtonAction(MouseButtonAction action, ref MouseButtonAction target)
		/// <summary>
		/// Shared by the left, middle and right setters. The ref parameter writes straight into the
		/// chosen button field.
		/// </summary>
		private void SetMouseButtonAction(MouseButtonAction action, ref MouseButtonAction target)
		{
			// When M is not a ViewXY, or while deserialization is running, the sweeping check is
			// skipped and the value is stored directly.
			Arction.WinForms.Charting.Views.ViewXY.ViewXY view = this.M as Arction.WinForms.Charting.Views.ViewXY.ViewXY;
			if(view != null && this.O.m_bInDeserializationProcess == false && view.m_listXAxes != null )
			{
				if( action == MouseButtonAction.Zoom )
				{
					bool sweeping = false;
					foreach( Arction.WinForms.Charting.Axes.AxisX axis in view.m_listXAxes )
					{
						// Any single X axis in Sweeping scroll mode is enough to reject Zoom.
						if( axis.m_enumScrollMode == XAxisScrollMode.Sweeping ) sweeping = true;
					}
					if( sweeping )
					{
						// Rejecting Zoom keeps the button's previous action and raises a warning.
						// For example, if Left was Pan and an axis sweeps, setting Left to Zoom
						// leaves it as Pan.
						action = target;
						this.O.GJC(MessageSeverity.Warning, MessageType.InvalidPropertySetting, this, A.HM.C(35852), "", true, null);
					}
			
				}
				else
				{
					target = action;
				}
			}

			// Runs on every path, so the field always ends up holding either the accepted action
			// or the previous one.
			target = action;
		}
		#endregion
		#region private void SetZoomRectLine(LineStyle line)
		private void SetZoomRectLine(LineStyle line)
		{
			// Reassigning the same non-null line does nothing. Without this check, the current
			// line would be disposed and then adopted again. Passing null when the field is
			// already null still builds a default line.
			if( this.m_zoomRectLine == line && line != null ) return;
			
			if(this.m_zoomRectLine != null)
				this.m_zoomRectLine.Dispose();
			
			this.m_zoomRectLine = line;
			if(this.m_zoomRectLine != null)
				this.m_zoomRectLine.YEC(this);
			else 
				this.CreateZoomRectLine();
		}
		#endregion
		#region private void SetZoomRectFill(Fill fill)
		/// <summary>
		/// Unlike SetZoomRectLine, the early return also covers null when the field is already
		/// null, so no default fill is created in that case.
		/// </summary>
		private void SetZoomRectFill(Fill fill)
		{
			if( fill == this.m_zoomRectFill ) return;
			
			// The replaced fill is disposed before the new one is adopted, so a fill that has been
			// taken out must not be reused elsewhere.
			if(this.m_zoomRectFill != null)
				this.m_zoomRectFill.Dispose();
			
			this.m_zoomRectFill = fill;
			// A non-null fill is re-owned by this node with YEC. Null builds a new default fill.
			if(fill != null)
				this.m_zoomRectFill.YEC(this);
			else 
				this.CreateZoomRectFill();
		}
		#endregion
		#region private void SetZoomOutRectFill(Fill fill)
		private void SetZoomOutRectFill(Fill fill)
		{
			if( fill == this.m_zoomOutRectFill ) return;
			
			if(this.m_zoomOutRectFill != null)
				this.m_zoomOutRectFill.Dispose();
			
			this.m_zoomOutRectFill = fill;
			if(fill != null)
				this.m_zoomOutRectFill.YEC(this);
			else 
				this.CreateZoomOutRectFill();
		}
		#endregion
		#region private void SetRectangleZoomingThreshold(PointIntXY threshold)
		/// <summary>
		/// Adopts a non-null threshold with YEC(this). Null rebuilds the default threshold with 4
		/// and 4 through CreateRectangleZoomingThreshold.
		/// </summary>
		private void SetRectangleZoomingThreshold(PointIntXY threshold)
		{
			this.m_rectangleZoomingThreshold = threshold;
			if(threshold != null)
				this.m_rectangleZoomingThreshold.YEC(this);
			else 
				this.CreateRectangleZoomingThreshold();
		}
		#endregion
		#region private void SetZoomOutRectLine(LineStyle line)
		/// <summary>
		/// Adopts a non-null line with YEC(this). Null rebuilds the default solid zoom-out line.
		/// </summary>
		private void SetZoomOutRectLine(LineStyle line)
		{
			this.m_zoomOutRectLine = line;
			if(line != null)
				this.m_zoomOutRectLine.YEC(this);
			else 
				this.CreateZoomOutRectLine();
		}
		#endregion

		//Serialization
		#region [OnDeserialized()] protected void OnDeserialized(StreamingContext context)
		/// <summary>
		/// Called when deserialization is ended.
		/// </summary>
		/// <param name="context"></param>
		#pragma warning disable 612, 618
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		#pragma warning restore 612, 618
		{
		}
		#endregion

		#region internal override bool YEC(A.JE)
		/// <summary>
		/// Set node decendant owners.
		/// </summary>
		[Description("Set subnode owners.")]
		internal override bool YEC(A.JE owner)
		{
			// Attaches this node to its new owner first, then ORs in the result of re-owning each
			// sub-object.
			bool result = base.YEC(owner);

			// A missing zoom rectangle line is treated as a sign that the sub-objects were never
			// built, so Construct runs instead. This throws if the Constructed flag is already set
			// on this instance.
			if(m_zoomRectLine != null)
				result |= m_zoomRectLine.YEC(this);
			else
				Construct();

			// Only the two fills and the zoom rectangle line are re-owned here. The zoom-out line
			// and the threshold are left as they are.
			if(m_zoomOutRectFill != null)
				result |= m_zoomOutRectFill.YEC(this);
			
			if(m_zoomRectFill != null)
				result |= m_zoomRectFill.YEC(this);

			return result;
		}
		#endregion

		//IBasicInterface Members
		#region public override string ToString()
		public override string ToString()
		{
			return "";
		}
		#endregion

		//Properties
		#region public MouseButtonAction LeftMouseButtonAction
		/// <summary>
		/// Gets or sets left mouse button action
		/// </summary>
		[Description("Left mouse button action.")]
		[DefaultValue(MouseButtonAction.Zoom)]
		public MouseButtonAction LeftMouseButtonAction
		{
			get
			{
				return this.m_mouseButtonActionLeft;
			}
			set
			{
				this.SetLeftMouseButtonAction(value);
			}
		}
		#endregion
		#region public MouseButtonAction MiddleMouseButtonAction
		/// <summary>
		/// Gets or sets middle mouse button action
		/// </summary>
		[Description("Middle mouse button action.")]
		[DefaultValue(MouseButtonAction.Pan)]
		public MouseButtonAction MiddleMouseButtonAction
		{
			get
			{
				return this.m_mouseButtonActionMiddle;
			}
			set
			{
				this.SetMiddleMouseButtonAction(value);
			}
		}
		#endregion
		#region public MouseButtonAction RightMouseButtonAction
		/// <summary>
		/// Gets or sets right mouse button action
		/// </summary>
		[Description("Right mouse button action.")]
		[DefaultValue(MouseButtonAction.Pan)]
		public MouseButtonAction RightMouseButtonAction
		{
			get
			{
				return this.m_mouseButtonActionRight;
			}
			set
			{
				this.SetRightMouseButtonAction(value);
			}
		}
		#endregion
		#region public LineStyle ZoomRectLine
		/// <summary>
		/// Gets or sets zoom rectangle line style.
		/// </summary>
		[Description("Zoom rectangle line style")]
		public LineStyle ZoomRectLine
		{
			get
			{
				return this.m_zoomRectLine;
			}
			set
			{
				this.SetZoomRectLine(value);
			}
		}
		#endregion
		#region public int MousePanThreshold
		/// <summary>
		/// Gets or sets mouse pan threshold.
		/// </summary>
		[Description("Margin in pixels.")]
		[DefaultValue(5)]
		public int MousePanThreshold
		{
			get
			{
				return this.m_iMousePanThreshold;
			}
			set
			{
				// Negative thresholds are clamped to 0. Unlike the fill setters, this setter
				// raises no WEC notification.
				if( value < 0 ) 
					value = 0;
				this.m_iMousePanThreshold = value;
			}
		}
		#endregion
		#region public double ZoomFactor
		/// <summary>
		/// Gets or sets zoom factor for zoom in and zoom out.
		/// </summary>
		[Description("Zoom factor for zoom in / out")]
		[DefaultValue(typeof(double), "2")]
		public double ZoomFactor
		{
			get
			{
				return this.m_dZoomFactor;
			}
			set
			{
				// The lower bound keeps the factor positive. For example, 0.0005 is stored as
				// 0.001. No WEC notification follows.
				if(value < 0.001)
					value = 0.001;
				this.m_dZoomFactor = value;
			}
		}
		#endregion
		#region public Fill ZoomRectFill
		/// <summary>
		/// Gets or sets rectangle fill.
		/// </summary>
		[Description("Zoom rectangle fill.")]
		public Fill ZoomRectFill
		{
			get
			{
				return this.m_zoomRectFill;
			}
			set
			{
				this.SetZoomRectFill(value);
				// Notifies with a change value of 0 after the fill has been replaced and re-owned.
				this.WEC(this, this, 0, "");
			}
		}
		#endregion
		#region public Fill ZoomOutRectFill
		/// <summary>
		/// Gets or sets rectangle fill.
		/// </summary>
		[Description("Zoom out rectangle fill.")]
		public Fill ZoomOutRectFill
		{
			get
			{
				return this.m_zoomOutRectFill;
			}
			set
			{
				this.SetZoomOutRectFill(value);
				this.WEC(this, this, 0, "");
			}
		}
		#endregion

		#region public PointIntXY RectangleZoomingThreshold
		/// <summary>
		/// Gets or sets rectangle zooming threshold.
		/// </summary>
		[Description("Gets or sets rectangle zooming threshold.")]
		public PointIntXY RectangleZoomingThreshold
		{
			get
			{
				return this.m_rectangleZoomingThreshold;
			}
			set
			{
				this.SetRectangleZoomingThreshold(value);
			}
		}
		#endregion
		#region public LineStyle ZoomOutRectLine
		/// <summary>
		/// Gets or sets rectangle bounds line which indicates zoom out rectangle
		/// </summary>
		[Description("Gets or sets zoom out rectangle line style.")]
		public LineStyle ZoomOutRectLine
		{
			get
			{
				return this.m_zoomOutRectLine;
			}
			set
			{
				// Goes through SetZoomOutRectLine, so null restores the default line. Like
				// RectangleZoomingThreshold, this setter raises no WEC notification.
				this.SetZoomOutRectLine(value);
			}
		}
		#endregion
	}
}
