using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Views;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesPolar;
using Arction.LightningChartUltimate.Views.ViewPolar;
using System.Runtime.Serialization;


namespace Arction.LightningChartUltimate.SeriesPolar
{
	/// <summary>
	/// Base class for series of a polar chart.
	/// </summary>
	[Serializable()]
	[Description("PolarSeries base class.")]
	public abstract class SeriesBasePolar : MouseMoveItem, IDisposable
	{	
		#region CONSTANTS

		/// <summary>
		/// Constant for number of initially reserved points per series when they are being created for the first time. [count]
		/// </summary>
		protected const int ciPointInitialSize = 0;

		#endregion


		#region INTERNAL METHODS

		#region ILegendBoxObject Members
		[NonSerialized]
		internal bool XF = true;
		#endregion

		#endregion


		#region INTERNAL FIELDS
		[NonSerialized]
		internal global::A.U QBB;
		[NonSerialized]
		internal global::A.U RBB;
		[NonSerialized]
		internal global::A.U SBB;
		[NonSerialized]
		internal global::A.U OAB;
		[NonSerialized]
		internal global::A.U PAB;
		[NonSerialized]
		internal global::A.U TBB;
		[NonSerialized]
		internal LegendBoxMouseObject VZ;
		#endregion


		#region PROTECTED FIELDS

		
		#region NOT SERIALIZABLE

		/// <summary>
		/// The threads lock.
		/// </summary>
		[NonSerialized]
		protected object m_lockDataPoints = new object();
		[NonSerialized]
		internal bool WZ;
		[NonSerialized]
		internal bool ZZ;
		[NonSerialized]
		internal bool AAB;

		#endregion


		#region SERIALIZABLE


		#region SERIES SPECIFIC

		internal PolarSeriesPoint[] m_aPoints = new PolarSeriesPoint[0];

		internal LineStyle m_lineStyle;


		// Visibility
		internal bool m_bLineVisible = true;

		internal bool m_bVisible = true;
		internal bool m_bShowInLegendBox = true;



		internal bool m_bPointsCreatedByDesignerRandomizer = false;



		// Point shape
		internal bool m_bPointsVisible;
		internal PointShapeStyle m_pointStyle;


		#endregion


		#region TOOL SPECIFIC
		// DATA ACCESS

		[NonSerialized]
		internal int UBB;

		internal int m_iAssignPolarAxisIndex;

		internal PolarSeriesTitle m_title;

		#endregion

		#endregion

		#endregion


		#region INTERNAL PROPERTIES
		[NonSerialized]
		internal PointFloat VBB;
		#endregion


		#region CONSTRUCTORS
		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		protected SeriesBasePolar()
		{
		}
		/// <summary>
		/// Stores the axis index so the axis can be looked up again after deserialization or a
		/// change of owner. If the axis is not in the owner's list, IndexOf returns -1, which means
		/// the series has no axis.
		/// </summary>
		protected SeriesBasePolar(ViewPolar owner, AxisPolar axisPolar)
			: base(owner)
		{
			EB = axisPolar;
			if (axisPolar != null && owner != null)
			{
				m_iAssignPolarAxisIndex = owner.m_listAxesPolar.IndexOf(axisPolar);
			}
			else
			{
				m_iAssignPolarAxisIndex = 0;
			}
		}

		#endregion


		#region OPERATORS
		public static implicit operator LegendBoxMouseObject(SeriesBasePolar s)
		{
			return s.VZ;
		}
		#endregion


		#region DESTRUCTOR
		/// <summary>
		/// Destructor.
		/// </summary>
		~SeriesBasePolar()
		{
			Dispose();
		}
		#endregion


		#region IDisposable Members

		/// <summary>
		/// Releases memory and resources reserved by this object.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			if (m_pointStyle != null)
			{
				m_pointStyle.Dispose();
				m_pointStyle = null;
			}
		} 
		#endregion
		
		
		#region SERIALIZATION CALLBACKS

		#region Callbacks
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			if (m_lockDataPoints == null)
				m_lockDataPoints = new object();

			// The legend mouse object is not serialized, so it is rebuilt here. Otherwise the
			// implicit conversion to LegendBoxMouseObject would return null.
			VZ = new LegendBoxMouseObject(this);

			SetSubNodeOwners(this);
			// Forces a rebuild of the draw data, because the cached render objects are
			// non-serialized and come back null.
			XF = true;
		}
		#endregion


		#endregion
		
		
		#region CONSTRUCT


		/// <summary>
		/// Constructs this object's variables.
		/// </summary>
		protected virtual void Construct()
		{
			Init_LineStyle();
			Init_PointStyle();
			Init_Title();
			VZ = new LegendBoxMouseObject(this);
		}

		private void Init_LineStyle()
		{
			m_lineStyle = new LineStyle(this);
			m_lineStyle.m_fWidth = 2f;
			m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
		}

		private void Init_PointStyle()
		{
			m_pointStyle = new PointShapeStyle(this);
			m_pointStyle.m_color1 = Color.Red;
			m_pointStyle.m_color2 = Color.Black;
			m_pointStyle.m_enumLinearGradientDirection = Direction.None;
			m_pointStyle.m_enumShape = Shape.Circle;
			m_pointStyle.m_fHeight = 10f;
			m_pointStyle.m_fWidth = 10f;
		}

		private void Init_Title()
		{
			m_title = new PolarSeriesTitle(this);
			m_title.m_shadow.A = m_title;
			m_title.m_bVisible = false;
			m_title.m_strTitleText = global::A.TI.B(39492);

			m_title.m_dAngle = 0.0;
			m_title.m_font = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Regular);
			m_title.m_color = Color.Red;
			m_title.m_shadow.m_color = Color.FromArgb(200, Color.Black);
			m_title.m_shadow.m_style = TextShadowStyle.DropShadow;
			m_title.m_shadow.m_offset.m_iX = 1;
			m_title.m_shadow.m_offset.m_iY = 1;
		}
		#endregion


		#region HIGHLIGHT

		/// <summary>
		/// Gets whether the series is highlighted.
		/// </summary>
		/// <returns>True if the series is highlighted and visible.</returns>
		public virtual bool IsHighlighted()
		{
			return ZZ && m_bVisible;
		}

		/// <summary>
		/// Highlights the series.
		/// </summary>
		public void SetHighlight()
		{
			bool bWasHighlighted = ZZ;
			ZZ = true;
			if (!bWasHighlighted)
			{
				ChildPropertyChanged(this, this, 32u, "");
			}
		}

		/// <summary>
		/// Removes the highlight of the series.
		/// </summary>
		public void RemoveHighlight()
		{
			bool bWasHighlighted = ZZ;
			ZZ = false;
			if (bWasHighlighted)
			{
				ChildPropertyChanged(this, this, 32u, "");
			}
		}

		#endregion


		#region PRIVATE METHODS

		/// <summary>
		/// Clears data from this series.
		/// </summary>
		public virtual void Clear()
		{
			bool bLockTaken = false;
			try
			{
				Monitor.Enter(m_lockDataPoints, ref bLockTaken);
				{
					m_aPoints = new PolarSeriesPoint[0];
					UBB = 0;
				}
			}
			finally
			{
				if (bLockTaken)
					Monitor.Exit(m_lockDataPoints);
			}

			ChildPropertyChanged(this, this, 32u, "");
		}

		void SetLineStyle(LineStyle lineStyle)
		{
			m_lineStyle = lineStyle;
			if (m_lineStyle != null)
			{
				m_lineStyle.SetSubNodeOwners(this);
			}
			else
			{
				Init_LineStyle();
			}
		}

		void SetPointShapeStyle(PointShapeStyle pointStyle)
		{
			m_pointStyle = pointStyle;
			if (m_pointStyle != null)
			{
				m_pointStyle.SetSubNodeOwners(this);
			}
			else
			{
				Init_PointStyle();
			}
		}

		void SetSeriesTitle(PolarSeriesTitle seriesTitle)
		{
			m_title = seriesTitle;
			if (m_title != null)
			{
				m_title.SetSubNodeOwners(this);
			}
			else
			{
				Init_Title();
			}
		}
		#endregion


		#region PROTECTED METHODS



		/// <summary>
		/// Invalidates the series data and notifies the owner.
		/// </summary>
		public virtual void InvalidateData()
		{
			ChildPropertyChanged(this, this, 32u, "");
		}


		#endregion


		#region INTERNAL METHODS

		internal override bool BQB(MouseEventArgs e, MouseEventType eventType, global::A.FC chartToolDrawingArea, bool mouseInsideDrawingArea, bool bSelectionRectOnTop)
		{
			if (!m_bMouseInteraction || B == null || B.m_rd == null)
			{
				C = ObjectMouseState.Idle;
				return false;
			}

			base.BQB(e, eventType, chartToolDrawingArea, mouseInsideDrawingArea, bSelectionRectOnTop);

			if (C == ObjectMouseState.Drag && !m_bMouseOver)
			{
				if (eventType == MouseEventType.Clicked || eventType == MouseEventType.DoubleClicked || eventType == MouseEventType.Up)
				{
					C = ObjectMouseState.Idle;
					G = true;
					return true;
				}
			}

			G |= C == ObjectMouseState.Drag;
			return ((C != F) || (C == ObjectMouseState.Drag));
		}


		#endregion


		#region ILegendBoxObject Members

		public bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax)
		{
			// This assumes the points are sorted by ascending Angle. The scan starts at the first
			// angle >= xRangeMin and stops at the first angle > xRangeMax.
			int startI = FindIndexForXValue(xRangeMin);

			double yMinLocal = double.MaxValue;
			double yMaxLocal = double.MinValue;

			double pointValue;
			bool anyPointsFound = false;
			for (int q = startI; q < UBB; q++)
			{
				if (m_aPoints[q].Angle > xRangeMax)
					break;
				pointValue = m_aPoints[q].Amplitude;
				if (pointValue > yMaxLocal)
					yMaxLocal = pointValue;
				if (pointValue < yMinLocal)
					yMinLocal = pointValue;
				anyPointsFound = true;
			}
			yMin = yMinLocal;
			yMax = yMaxLocal;

			// When nothing is in the range, yMin and yMax stay at double.MaxValue and
			// double.MinValue. Callers should check the return value.
			return anyPointsFound;
		}

		private int FindIndexForXValue(double xValue)
		{
			int i;
			// This is a linear search. If every angle is below xValue, it returns UBB, and the
			// caller's loop then does no iterations.
			for (i = 0; i < UBB; i++)
			{
				double pointAngle = m_aPoints[i].Angle;
				if (pointAngle >= xValue)
					break;
			}
			return i;
		}
		#endregion









		internal virtual void CQB()
		{
			XF = true;
			RQB();
		}







		internal virtual void CRB(double radius)
		{
			if (EB == null || m_lineStyle == null || m_pointStyle == null || m_title == null)
				return;

			QBB = null;
			RBB = null;
			SBB = null;

			// The number of valid points, not m_aPoints.Length. The array keeps spare capacity
			// beyond UBB.
			int iArrayMaxSize = UBB;


			PointFloat[] data = null; // Points

			bool bClosedLine = false;
			bool bAreaSeries = false;
			if (this is PointLineSeriesPolar)
			{
				bClosedLine = (this as PointLineSeriesPolar).m_bClosedLine;
			}
			else if (this is AreaSeriesPolar)
			{
				bAreaSeries = true;
				bClosedLine = true;
			}

			// Check whether line closure is needed when building points
			if (bClosedLine == true)
				iArrayMaxSize++;

			data = new PointFloat[iArrayMaxSize];
			
			int q;
			float fPointXCenter = 0.0f; // Pixels
			float fPointYCenter = 0.0f; // Pixels

			PointFloat pointTrue;
			for (q = 0; q < UBB; q++)
			{
				// Get point values from array
				PolarSeriesPoint pointOriginal = m_aPoints[q];
				double dPointAngleRadians = MathRoutines.DegreesAsRadians(pointOriginal.Angle);
				double dPointAmplitude = pointOriginal.Amplitude;
				
				pointTrue = EB.BWB(dPointAngleRadians, dPointAmplitude);

				fPointXCenter += pointTrue.X;
				fPointYCenter += pointTrue.Y;

				data[q] = pointTrue;
			}


			if (m_title.m_bVisible)
			{
				// The title anchor is the average pixel position of the points. With zero points
				// this divides 0 by 0 and gives NaN coordinates.
				VBB = new PointFloat(fPointXCenter / UBB, fPointYCenter / UBB);
			}

			// Add another point if line is closed
			if (bClosedLine == true)
			{
				// Here q equals UBB, which is the extra slot reserved above. With zero points,
				// data[0] does not exist, because the array has length 1 and is still default.
				data[q] = data[0];
			}
		
			if (bAreaSeries == true)
			{
				// Area series are always closed, so the fill polygon gets the repeated first point
				// before it is fanned from the axis centre.
				QBB = B.m_rd.FH(EB.m_drawCenter, data, (this as AreaSeriesPolar).m_fillColor, EB.m_bReversed);
			}
			
			if (m_bLineVisible == true)
			{
				RBB = B.m_rd.BG(data, false, m_lineStyle, true, false);
			}

			if (m_bPointsVisible == true)
			{
				if (m_pointStyle.m_enumShape == Shape.Bitmap)
				{
					// Recreates the bitmap texture when it is missing or when the renderer reports
					// it through SG.
					if (m_pointStyle.YJ == null || B.m_rd.SG(m_pointStyle.YJ))
					{
						m_pointStyle.YJ = B.m_rd.LG(m_pointStyle.m_bitmapImage, m_pointStyle.m_btBitmapAlphaLevel, false);
					}
				}


				// FOR SIMPLE CHART ELEMENT HIGHLIGHTING
				if (C != ObjectMouseState.Idle && m_mouseHighlight != MouseOverHighlight.None || ZZ)
				{
					Color highLightColor = Color.Empty;
					if (m_mouseHighlight == MouseOverHighlight.Blink)
					{
						// Blink advances the shared OM counter on every rebuild and takes its
						// colour from the owner.
						B.OM = B.OM + 1;
						highLightColor = B.ZL;
					}
					else
					{
						highLightColor = DefaultColors.SimpleHighlightGradient;
					}

					// The highlight style is the normal style with colours blended 50% toward the
					// highlight colour and 2 px larger. For example, a 10x10 marker becomes 12x12.
					PointShapeStyle pointHighlightStyle = new PointShapeStyle(null, m_pointStyle.m_enumShape,
						ChartTools.CalcGradient(m_pointStyle.m_color1, highLightColor, 50),
						ChartTools.CalcGradient(m_pointStyle.m_color2, highLightColor, 50),
						ChartTools.CalcGradient(m_pointStyle.m_color3, highLightColor, 50),
						m_pointStyle.m_colorBorder,
						m_pointStyle.m_fWidth + 2,
						m_pointStyle.m_fHeight + 2,
						m_pointStyle.m_fBorderWidth,
						m_pointStyle.m_fAngle,
						m_pointStyle.m_enumGradientFill,
						m_pointStyle.m_enumLinearGradientDirection, null);
					pointHighlightStyle.DZ = false;

					if (m_pointStyle.m_bitmapImage != null)
						pointHighlightStyle.m_bitmapImage = (System.Drawing.Image)m_pointStyle.m_bitmapImage.Clone();

					pointHighlightStyle.BZ = m_pointStyle.BZ;
					pointHighlightStyle.CZ = m_pointStyle.CZ;
					pointHighlightStyle.YJ = m_pointStyle.YJ;
					pointHighlightStyle.m_colorBitmapImageTint = ChartTools.CalcGradient(m_pointStyle.m_colorBitmapImageTint, highLightColor, 50);

					SBB = B.m_rd.CH(data, pointHighlightStyle, !m_bMouseInteraction, false);
				}
				else // NORMAL
				{
					SBB = B.m_rd.CH(data, m_pointStyle, !m_bMouseInteraction, false);
				}
			}

			XF = false;
		}

		internal virtual void RQB()
		{
			OAB = null;
			PAB = null;
			TBB = null;

			if (VZ != null)
			{
				VZ.B = Rectangle.Empty;
				VZ.A = Rectangle.Empty;
			}
		}




		/// <summary>
		/// Used to add multiple points to this series. 
		/// Method is faster than adding points one by one.
		/// </summary>
		/// <param name="points"> Array of point values to add. </param>
		/// <param name="invalidateChart"> Whether chart under this view will be invalidated on completion. </param>
		/// <returns> Returns index of new last point. </returns>
		public int AddPoints(PolarSeriesPoint[] points, bool invalidateChart)
		{
			bool bLockTaken = false;
			try
			{
				Monitor.Enter(m_lockDataPoints, ref bLockTaken);
				{
					// Resize points array if needed
					if (UBB + points.Length > m_aPoints.Length)
					{
						// Grows the array to 1.5 times the required count, so repeated appends are
						// amortised. For example, 10 existing points plus 6 new ones give 16
						// required and 24 allocated.
						int iSizenew = (6 * (UBB + points.Length)) / 4;
						// Begin resize copy operation
						PolarSeriesPoint[] aPointsNew = null;

						try
						{
							aPointsNew = new PolarSeriesPoint[iSizenew];
						}
						catch (OutOfMemoryException)
						{
							// Do garbage collection
							GC.Collect();
							// And try again
							try
							{
								aPointsNew = new PolarSeriesPoint[iSizenew];
							}
							catch (OutOfMemoryException ex)
							{
								if (B != null)
								{
									B.XBC(ErrorType.MemoryAllocationError, this, global::A.TI.B(39529), ex.StackTrace, false);
								}
								// If the allocation still fails, an error is reported and the
								// method returns without adding any of the points, with the count
								// unchanged.
								return UBB;
							}

						}

						// Only the UBB valid entries are copied. The spare tail of the old array
						// is discarded.
						Array.Copy(m_aPoints, aPointsNew, UBB);
						// End resize copy operation
						m_aPoints = aPointsNew;
					}

					// Add new points
					Array.Copy(points, 0, m_aPoints, UBB, points.Length);

					UBB += points.Length;
				}
			}
			finally
			{
				if (bLockTaken)
					Monitor.Exit(m_lockDataPoints);
			}

			if (invalidateChart)
			{
				// Flag 0 is sent here, while Clear and the Points setter send 32. Invalidation is
				// skipped entirely when invalidateChart is false.
				ChildPropertyChanged(this, this, 0u, "");
			}

			return UBB;
		}

		#region Routines for IChartNode

		// MOUSE
		public override bool IsMouseOver(int x, int y)
		{
			if (m_bPointsVisible == true && global::A.TH.P(SBB, x, y))
			{
				return true;
			}
			else if (m_bLineVisible == true && global::A.TH.P(RBB, x, y))
			{
				return true;
			}
			else if (this as AreaSeriesPolar != null && global::A.TH.P(QBB, x, y))
			{
				return true;
			}

			return false;
		}

		// EVENTS
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			if (this.A != null)
			{
				if (source is PointShapeStyle)
				{
					// Style changes on child objects are widened to include the 32 and 64 flags
					// before the change is relayed to the owner.
					flags |= 32u | 64u;
				}
				else if (source is LineStyle)
				{
					flags |= 32u | 64u;
				}
				else if (source is PolarAxisTitle)
				{
					flags |= 2u;
				}
				this.A.ChildPropertyChanged(this, source, flags, param);
			}
		}

		// ROUTINES
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			IChartNode icnTemp = this.A;
			bool bRet = base.SetSubNodeOwners(ownerNode);

			XF = true;

			// The axis is re-resolved when the owner changes or no axis is set, unless the index
			// is -1, which means the series has no axis.
			if (m_iAssignPolarAxisIndex >= 0 && (icnTemp != A || EB == null))
			{
				if (B == null)
					return false;
				EB = B.m_viewPolar.m_listAxesPolar[m_iAssignPolarAxisIndex];
				bRet = true;
			}

			// m_lineStyle is not null-checked here, unlike m_pointStyle below.
			bRet |= m_lineStyle.SetSubNodeOwners(this);

			if (m_pointStyle != null)
			{
				bRet |= m_pointStyle.SetSubNodeOwners(this);
			}

			bRet |= m_title.SetSubNodeOwners(this);

			return bRet;
		}
		#endregion

		#region Routines for Series
		double ParseDouble(string input)
		{
			double result = double.NaN;
			try
			{
				// Both ',' and '.' are accepted as the decimal mark, so thousands separators are
				// not supported. Text that cannot be parsed becomes NaN instead of failing the
				// load.
				input = input.Replace(',', '.');
				result = double.Parse(input, CultureInfo.InvariantCulture);
			}
			catch { }
			return result;
		}


		/// <summary>
		/// Reads plot data from .csv file.
		/// </summary>
		/// <param name="fileName"> File path to read. </param>
		/// <param name="separator"> Separator used in .csv file. </param>
		public virtual bool LoadFromCSV(string fileName, SeparatorCSV separator)
		{
			if (!File.Exists(fileName))
				return false;

			bool success = true;
			List<PolarSeriesPoint> points = new List<PolarSeriesPoint>();
			try
			{
				using (StreamReader sr = new StreamReader(fileName))
				{
					char seperatorValue, seperatorDecimal;
					ChartTools.M(separator, out seperatorValue, out seperatorDecimal);

					// Header read
					string dummy = sr.ReadLine();

					string line = sr.ReadLine();
					while (line != null)
					{
						string[] parts = line.Split(seperatorValue);
						// Any line without exactly two fields aborts the load. An empty line also
						// aborts it, and the existing points are left unchanged.
						if (parts.Length != 2)
						{
							success = false;
							break;
						}

						PolarSeriesPoint p = new PolarSeriesPoint();
						p.Angle = ParseDouble(parts[0]);
						p.Amplitude = ParseDouble(parts[1]);

						points.Add(p);
						line = sr.ReadLine();
					}
				}
			}
			catch
			{
				success = false;
			}
			if (success)
			{
				// The points are replaced only after the whole file parses successfully.
				this.Points = points.ToArray();
			}
			return success;
		}

		/// <summary>
		/// Saves plot data into .csv file.
		/// </summary>
		/// <param name="fileName"> File path to write. </param>
		/// <param name="separator"> Separator used in .csv file. </param>
		public virtual bool SaveToCSV(string fileName, SeparatorCSV separator)
		{
			if (File.Exists(fileName))
			{
				File.Delete(fileName);
			}

			bool success = false;
			using (StreamWriter sw = File.CreateText(fileName))
			{
				if (m_aPoints != null)
				{
					char seperatorValue, seperatorDecimal;
					ChartTools.M(separator, out seperatorValue, out seperatorDecimal);

					sw.WriteLine(global::A.TI.B(39582) + seperatorValue + global::A.TI.B(39593));
					for (int i = 0; i < UBB; i++)
					{
						PolarSeriesPoint p = m_aPoints[i];

						string s = string.Format("{0}" + seperatorValue + "{1}", ChartTools.O(p.Angle, seperatorDecimal), ChartTools.O(p.Amplitude, seperatorDecimal));

						sw.WriteLine(s);
					}
				}

				success = true;
			}
			return success;
		}
		#endregion


		#region PUBLIC PROPERTIES
		

		/// <summary>
		/// Gets or sets whether this series's data line is visible.
		/// </summary>
		[DefaultValue(true)]
		[Description("Is line visible or not.")]
		public bool LineVisible
		{
			get
			{
				return m_bLineVisible;
			}
			set
			{
				m_bLineVisible = value;
				ChildPropertyChanged(this, this, 48u, "");
			}
		}

		/// <summary>
		/// Gets or sets line style.
		/// </summary>
		[Description("Line style.")]
		public LineStyle LineStyle
		{
			get
			{
				return m_lineStyle;
			}
			set
			{
				SetLineStyle(value);
				ChildPropertyChanged(this, this, 48u, "");
			}
		}

		/// <summary>
		/// Gets or sets whether this series's data points are visible.
		/// </summary>
		[Description("Are points visible or not.")]
		[DefaultValue(false)]
		public bool PointsVisible
		{
			get
			{
				return m_bPointsVisible;
			}
			set
			{
				m_bPointsVisible = value;
				ChildPropertyChanged(this, this, 48u, "");
			}
		}

		/// <summary>
		/// Gets or sets point shape style.
		/// </summary>
		[Description("Point style.")]
		public PointShapeStyle PointStyle
		{
			get
			{
				return m_pointStyle;
			}
			set
			{
				SetPointShapeStyle(value);
				ChildPropertyChanged(this, this, 48u, "");
			}
		}

		/// <summary>
		/// Array of points stored in the series. Use PointCount property to get the valid point count stored int the Points array.
		/// </summary>
		[Description("Series points.")]
		public PolarSeriesPoint[] Points
		{
			get
			{
				return m_aPoints;
			}
			set
			{
				bool bLockTaken = false;
				try
				{
					Monitor.Enter(m_lockDataPoints, ref bLockTaken);
					{
						m_aPoints = value ?? new PolarSeriesPoint[0];
						// The whole assigned array counts as valid points, so the count equals
						// value.Length. A null value clears the series.
						UBB = m_aPoints.Length;

						m_bPointsCreatedByDesignerRandomizer = false;
					}
				}
				finally
				{
					if (bLockTaken)
						Monitor.Exit(m_lockDataPoints);
				}
				ChildPropertyChanged(this, this, 32u, "");
			}
		}

		[Description("Point count stored in the Points array.")]
		public int PointCount
		{
			get
			{
				return UBB;
			}
		}

		/// <summary>
		/// Gets or sets index of polar axis assigned to this series. Index of -1 means that series is not assigned to any axis.
		/// </summary>
		[DefaultValue(0)]
		[Description("Index of polar axis assigned to this series.")]
		public int AssignPolarAxisIndex
		{
			get
			{
				return m_iAssignPolarAxisIndex;
			}
			set
			{
				m_iAssignPolarAxisIndex = value;
				if (B != null)
				{
					AxisPolar axisOld = EB;
					if (m_iAssignPolarAxisIndex == -1)
					{
						EB = null;
					}
					else if (m_iAssignPolarAxisIndex >= 0 && m_iAssignPolarAxisIndex < B.m_viewPolar.m_listAxesPolar.Count)
					{
						EB = B.m_viewPolar.m_listAxesPolar[m_iAssignPolarAxisIndex];
					}
					else
					{
						// Indexes other than -1 that fall outside the axis list throw.
						// m_iAssignPolarAxisIndex has already been stored before the throw.
						throw new Exception(global::A.TI.B(6681));
					}

					if (EB != axisOld)
					{
						ChildPropertyChanged(this, this, 96u, "");
					}
				}
			}
		}

		/// <summary>
		/// List of assignable axes.
		/// </summary>
		[Description("List of assignable axes.")]
		public string[] AssignablePolarAxes
		{
			get
			{
				if (B == null)
					return null;

				int iAxisCount = B.m_viewPolar.m_listAxesPolar.Count;
				string[] aAssignableAxes = new string[iAxisCount];
				for (int i = 0; i < iAxisCount; i++)
				{
					aAssignableAxes[i] = B.m_viewPolar.m_listAxesPolar[i].m_title.m_strTitleText + " : " + B.m_viewPolar.m_listAxesPolar[i].m_units.m_strTitleText;
				}
				return aAssignableAxes;
			}
		}

		/// <summary>
		/// Gets or sets series title.
		/// </summary>
		[Description("Series title.")]
		public PolarSeriesTitle Title
		{
			get
			{
				return m_title;
			}
			set
			{
				SetSeriesTitle(value);
				ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Gets view this series is shown under.
		/// </summary>
		[Browsable(false)]
		[Description("Owner view.")]
		public ViewPolar OwnerView
		{
			get
			{
				return this.A as ViewPolar;
			}
		}

		/// <summary>
		/// Gets or sets whether series is visible.
		/// </summary>
		[Description("Is the series visible.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return m_bVisible;
			}
			set
			{
				m_bVisible = value;
				ChildPropertyChanged(this, this, 0u, "");

			}
		}

		/// <summary>
		/// Gets or sets whether the series should be enlisted in the chart's Legend box.
		/// If true, series is enlisted in legend box only if its Title is a non-empty string.
		/// If false, series is not shown in the legend box.
		/// </summary>
		[DefaultValue(true)]
		[Description("Enlists the series title text in Legend box of the chart.")]
		public bool ShowInLegendBox
		{
			get
			{
				return m_bShowInLegendBox;
			}
			set
			{
				m_bShowInLegendBox = value;
				ChildPropertyChanged(this, this, 16u, "");
			}
		}
		#endregion
	}

}
