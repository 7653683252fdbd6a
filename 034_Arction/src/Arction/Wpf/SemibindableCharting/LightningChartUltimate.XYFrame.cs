/*
 * Renders one frame of the XY view through m_rd. UFD first refreshes per-frame state and rebuilds
 * the layout: it lazily initialises the view and axes, recomputes the integer margins and segment
 * info, and derives the graph rectangle ADC and its one-pixel inset BDC. Each X axis then has its
 * series drawn through XFD, clipped to its grid segment. Sweeping axes split the plot into a
 * new-data rectangle UK and an old-data rectangle VK. Grids, overlays, zoom rectangles and
 * annotations follow, and ADC is restored at the end. The early returns after the layout step go
 * through VFD.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Arction.Wpf.SemibindableCharting
{
	public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, A.A, System.IDisposable
	{
		/// <summary>
		/// Returns silently, without VFD, when there is no view or when either axis list is null or
		/// empty, so an XY chart with no axes draws nothing.
		/// </summary>
		private void UFD()
		{
			this.m_rd.InitializeXYDraw();
			this.RZC();
			if (this.m_viewXY == null) return;
			// Objects whose F or H is still null are passed to XDC with their parent before
			// anything else reads them; the same check runs for each axis below.
			if (this.m_viewXY.F == null || this.m_viewXY.H == null) this.m_viewXY.XDC(this);
			if (this.m_viewXY.m_listXAxes == null || this.m_viewXY.m_listXAxes.Count < 1 || this.m_viewXY.m_listYAxes == null || this.m_viewXY.m_listYAxes.Count < 1) return;
			bool hasLogarithmicAxis = false;
			IList<Arction.Wpf.SemibindableCharting.Axes.AxisX> xAxes = this.m_viewXY.m_listXAxes;
			// A null list is replaced with A.ZB<T>.A here and before each later axis, band, line,
			// cursor and annotation loop, so the foreach bodies need no null branch.
			if (xAxes == null) xAxes = A.ZB<Arction.Wpf.SemibindableCharting.Axes.AxisX>.A;
			double d;
			foreach (Arction.Wpf.SemibindableCharting.Axes.AxisX axisX in xAxes)
			{
				if (axisX.F == null || axisX.H == null) axisX.XDC(this.m_viewXY);
				// Only visible axes count, so a hidden logarithmic axis leaves the aspect-ratio
				// setting untouched.
				if (axisX.m_bVisible) hasLogarithmicAxis |= axisX.m_scaleType == ScaleType.Logarithmic;
				// Any previous LL is handed to ExtensionsClass.GB before XRC rebuilds it over the
				// whole double range; both out values land in d and are ignored.
				if (axisX.LL != null) ExtensionsClass.GB<Arction.Wpf.SemibindableCharting.Axes.ScaleBreak>(axisX.LL);
				axisX.LL = axisX.XRC(double.MinValue, double.MaxValue, out d, out d, true);
			}
			IList<Arction.Wpf.SemibindableCharting.Axes.AxisY> yAxes = this.m_viewXY.m_listYAxes;
			if (yAxes == null) yAxes = A.ZB<Arction.Wpf.SemibindableCharting.Axes.AxisY>.A;
			foreach (Arction.Wpf.SemibindableCharting.Axes.AxisY axisY in yAxes)
			{
				if (axisY.F == null || axisY.H == null) axisY.XDC(this.m_viewXY);
				if (axisY.m_bVisible) hasLogarithmicAxis |= axisY.m_scaleType == ScaleType.Logarithmic;
			}
			// A fixed aspect ratio is switched off once any visible axis is logarithmic.
			if (hasLogarithmicAxis && this.m_viewXY.m_zoomPanOptions != null && this.m_viewXY.m_zoomPanOptions.m_aspectRatio != null && this.m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio != ViewAspectRatio.Off)
			{
				this.m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio = ViewAspectRatio.Off;
				// Both the field and the dependency property are set. SetCurrentValue changes the
				// effective value without replacing a local value or binding the caller may have
				// set.
				this.m_viewXY.m_zoomPanOptions.m_aspectRatio.SetCurrentValue(Arction.Wpf.SemibindableCharting.Views.ViewXY.AspectRatioOptions.AspectRatioProperty, ViewAspectRatio.Off);
			}
			// EAB and KAB are captured before layout and passed to WFD together with the old
			// margins.
			int savedHeight = this.EAB;
			int savedWidth = this.KAB;
			IList<Arction.Wpf.SemibindableCharting.SeriesXY.SeriesBaseXY> all2DSeries = this.m_viewXY.GetAll2DSeries();
			this.m_viewXY.OCC = all2DSeries.Count;
			// OCC, SLB, PCC, EDC and DDC below store the current counts; a null collection counts
			// as 0.
			this.m_viewXY.m_iCountVisibleSeries = this.m_viewXY.URE();
			foreach (Arction.Wpf.SemibindableCharting.SeriesXY.SeriesBaseXY series in all2DSeries)
			{
				if (series is Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeriesBase)
				{
					Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeriesBase pointLineSeries = series as Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeriesBase;
					pointLineSeries.SLB = ((pointLineSeries.m_listSeriesEventMarkers != null) ? pointLineSeries.m_listSeriesEventMarkers.Count : 0);
				}
			}
			this.m_viewXY.PCC = ((this.m_viewXY.m_listAnnotations != null) ? this.m_viewXY.m_listAnnotations.Count : 0);
			this.m_viewXY.EDC = ((this.m_viewXY.m_listCursors != null) ? this.m_viewXY.m_listCursors.Count : 0);
			this.m_viewXY.DDC = ((this.m_viewXY.m_listChartEventMarkers != null) ? this.m_viewXY.m_listChartEventMarkers.Count : 0);
			// The previous integer margins are kept so WFD can compare them with the values
			// recomputed from m_margins.
			int iMarginLeft = this.m_viewXY.m_iMarginLeft;
			int iMarginRight = this.m_viewXY.m_iMarginRight;
			int iMarginTop = this.m_viewXY.m_iMarginTop;
			int iMarginBottom = this.m_viewXY.m_iMarginBottom;
			// The casts truncate, so a margin of 10.7 becomes 10 pixels.
			this.m_viewXY.m_iMarginLeft = (int)this.m_viewXY.m_margins.Left;
			this.m_viewXY.m_iMarginRight = (int)this.m_viewXY.m_margins.Right;
			this.m_viewXY.m_iMarginTop = (int)this.m_viewXY.m_margins.Top;
			this.m_viewXY.m_iMarginBottom = (int)this.m_viewXY.m_margins.Bottom;
			// These four copies are taken again before the series loop, after layout has run.
			this.LS = this.JS;
			this.MS = this.KS;
			this.NS = this.QZ;
			this.PS = this.SZ;
			IList<Arction.Wpf.SemibindableCharting.Axes.AxisX> xAxes2 = this.m_viewXY.m_listXAxes;
			if (xAxes2 == null) xAxes2 = A.ZB<Arction.Wpf.SemibindableCharting.Axes.AxisX>.A;
			foreach (Arction.Wpf.SemibindableCharting.Axes.AxisX axisX in xAxes2)
			{
				axisX.KL = -1f;
			}
			if (this.m_title != null && this.m_title.m_bVisible && !this.m_title.LB)
			{
				if (this.m_title.m_font.m_fontWinforms == null) this.m_title.m_font.LSE();
				// A negative UDB means the title size has not been measured yet, so LRC computes
				// it once from the text, Winforms font and angle. A later frame skips this while
				// UDB stays non-negative.
				if (this.m_title.UDB < 0f) this.m_title.UDB = Arction.Wpf.SemibindableCharting.Axes.AxisX.LRC(this.m_title.m_strTitleText, this.m_title.m_font.m_fontWinforms, this.m_title.m_dAngle, this.TV);
			}
			// ESE and FSE both receive KS minus QZ minus SZ. FSE runs again after WFD, once the
			// Y-axis caches below have been reset.
			this.m_viewXY.ESE(this.KS - this.QZ - this.SZ, this.TV);
			this.m_viewXY.FSE(this.KS - this.QZ - this.SZ, this.TV);
			LX.MB(this.m_viewXY, this.TV, this.KS, this.JS, 5, this.XU);
			this.m_viewXY.XCC = this.m_viewXY.GetGraphSegmentInfo();
			int invalidSegmentAxis = this.m_viewXY.BSE();
			// BSE returns the index of a Y axis whose segment is invalid, or a negative value. The
			// index is appended to the message text and the frame aborts with a ChartException.
			if (invalidSegmentAxis >= 0) throw new ChartException(this, MessageType.InvalidSegmentForYAxis, A.FN.C(34040) + invalidSegmentAxis.ToString(), false);
			// Layered is the default when no axis layout object exists.
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (this.m_viewXY.m_axisLayout != null) yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
			this.m_viewXY.XCC = this.m_viewXY.GetGraphSegmentInfo();
			// WFD gets the saved EAB, KAB and margins and the Y-layout mode. It runs between two
			// GetGraphSegmentInfo calls, so XCC is refreshed afterwards.
			this.WFD(savedHeight, savedWidth, iMarginLeft, iMarginRight, iMarginTop, iMarginBottom, yAxesLayout);
			IList<Arction.Wpf.SemibindableCharting.Axes.AxisY> yAxes2 = this.m_viewXY.m_listYAxes;
			if (yAxes2 == null) yAxes2 = A.ZB<Arction.Wpf.SemibindableCharting.Axes.AxisY>.A;
			foreach (Arction.Wpf.SemibindableCharting.Axes.AxisY axisY in yAxes2)
			{
				axisY.CM = false;
				axisY.RF = -1;
				// Tick data is cleared only for axes without custom ticks, so user-supplied ticks
				// survive the relayout.
				if (!axisY.m_bCustomTicksEnabled) axisY.FM = null;
			}
			this.m_viewXY.FSE(this.KS - this.QZ - this.SZ, this.TV);
			this.m_viewXY.DSE();
			// The renderer takes the margins as they stand after layout.
			this.m_rd.SetMargins(this.m_viewXY.m_iMarginLeft, this.m_viewXY.m_iMarginTop, this.m_viewXY.m_iMarginRight, this.m_viewXY.m_iMarginBottom);
			this.m_viewXY.ADC = ExtensionsClass.SC(this.m_viewXY.ZCE());
			// An empty or inverted plot area stops the frame. Example: margins wider than KS give
			// a negative width and end here.
			if (this.m_viewXY.ADC.Width <= 0 || this.m_viewXY.ADC.Height <= 0)
			{
				if (LightningChartUltimate._featureNumbers[8] > 0) this.DKD();
				this.m_viewXY.ADC = ExtensionsClass.SC(this.m_viewXY.ZCE());
				// The information message is raised only when margins are not auto-adjusted and KS
				// and JS both exceed 1, so a chart that merely has no size yet stays silent.
				if (!this.m_viewXY.m_axisLayout.m_bAutoAdjustMargins && 1 < this.KS && 1 < this.JS) this.IIC(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, A.FN.C(34069), "", false, null);
				this.VFD();
				return;
			}
			this.m_viewXY.XCC = this.m_viewXY.GetGraphSegmentInfo();
			this.m_viewXY.m_iPreviousTimerRoundYAxisCount = (this.m_viewXY.m_listYAxes != null) ? this.m_viewXY.m_listYAxes.Count : 0;
			this.m_viewXY.m_iPreviousTimerRoundXAxisCount = (this.m_viewXY.m_listXAxes != null) ? this.m_viewXY.m_listXAxes.Count : 0;
			// BDC starts as an exact copy of ADC because FHD and GHD run between this copy and the
			// inset below.
			this.m_viewXY.BDC.X = this.m_viewXY.ADC.X;
			this.m_viewXY.BDC.Y = this.m_viewXY.ADC.Y;
			this.m_viewXY.BDC.Width = this.m_viewXY.ADC.Width;
			this.m_viewXY.BDC.Height = this.m_viewXY.ADC.Height;
			this.FHD();
			// This rectangle, taken after FHD, is what ADC is restored to at the end of the
			// method.
			Rectangle savedGraphRect = this.m_viewXY.ADC;
			this.GHD();
			// BDC is inset one pixel on every side, while ADC only shifts its origin. Example: ADC
			// (10,20,200,100) gives BDC (11,21,198,98) and ADC (11,21,199,99).
			this.m_viewXY.BDC.X = this.m_viewXY.ADC.X + 1;
			this.m_viewXY.BDC.Y = this.m_viewXY.ADC.Y + 1;
			this.m_viewXY.BDC.Width = this.m_viewXY.ADC.Width - 2;
			this.m_viewXY.BDC.Height = this.m_viewXY.ADC.Height - 2;
			this.m_viewXY.ADC.X = this.m_viewXY.ADC.X + 1;
			this.m_viewXY.ADC.Y = this.m_viewXY.ADC.Y + 1;
			this.m_viewXY.ADC.Width = this.m_viewXY.ADC.Width - 1;
			this.m_viewXY.ADC.Height = this.m_viewXY.ADC.Height - 1;
			int yAxisCount = (this.m_viewXY.m_listYAxes != null) ? this.m_viewXY.m_listYAxes.Count : 0;
			// WAD runs once per change in Y-axis count, and only for Stacked or Segmented layouts;
			// m_iLastYAxisCount records the count it was run for.
			if (this.m_iLastYAxisCount != yAxisCount && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
			{
				this.m_iLastYAxisCount = yAxisCount;
				this.WAD();
			}
			if (this.GGD())
			{
				this.VFD();
				return;
			}
			bool hasXAxisData = false;
			IList<Arction.Wpf.SemibindableCharting.Axes.AxisX> xAxes3 = this.m_viewXY.m_listXAxes;
			if (xAxes3 == null) xAxes3 = A.ZB<Arction.Wpf.SemibindableCharting.Axes.AxisX>.A;
			foreach (Arction.Wpf.SemibindableCharting.Axes.AxisX axisX in xAxes3)
			{
				// SRC is called for every X axis before the data check, so each axis is updated
				// even when the frame then stops for lack of data.
				axisX.SRC(this.KS, this.JS, this.QZ, this.RZ, this.SZ, this.TZ);
				if (axisX.ZK.A != null && 0 < axisX.ZK.A.Count) hasXAxisData = true;
			}
			// With no X axis holding any ZK.A entries, no series pass runs.
			if (!hasXAxisData)
			{
				this.VFD();
				return;
			}
			// With a map and feature 9 enabled, a negative
			// m_iRenderIntensitySeriesBeforeLayerIndex makes VGD draw intensity series here.
			// Otherwise WGD(true) runs and the flag is cleared, so DHD draws them per X axis in
			// the next loop.
			bool intensityDrawnUpfront = true;
			if (this.m_viewXY.m_map != null && LightningChartUltimate._featureNumbers[9] > 0)
			{
				this.OGD();
				this.HGD();
				this.IGD(false);
				if (this.m_viewXY.m_map.m_iRenderIntensitySeriesBeforeLayerIndex < 0)
				{
					this.VGD();
				}
				else
				{
					intensityDrawnUpfront = false;
					this.WGD(true);
				}
				this.IGD(true);
				this.JGD();
			}
			this.m_viewXY.m_autoLabelLocator.INE();
			// Background grids and series are clipped to the inset rectangle BDC.
			this.m_rd.SetClipRect(this.m_viewXY.BDC);
			IList<Arction.Wpf.SemibindableCharting.Axes.AxisX> xAxes4 = this.m_viewXY.m_listXAxes;
			if (xAxes4 == null) xAxes4 = A.ZB<Arction.Wpf.SemibindableCharting.Axes.AxisX>.A;
			foreach (Arction.Wpf.SemibindableCharting.Axes.AxisX axisX in xAxes4)
			{
				// Static triggering grids flagged as behind are drawn here, before the series; the
				// ones not behind are drawn after each axis's series further down.
				if (axisX.m_enumScrollMode == XAxisScrollMode.Triggering && axisX.m_triggering.m_staticXGridMajorOptions.m_bVisible)
				{
					if (axisX.m_triggering.m_staticXGridMinorOptions.m_bVisible && axisX.m_triggering.m_staticXGridMinorOptions.m_bBehind) this.YHD(axisX);
					if (axisX.m_triggering.m_staticXGridMajorOptions.m_bBehind) this.ZHD(axisX);
				}
				if (!intensityDrawnUpfront && LightningChartUltimate._featureNumbers[9] > 0) this.DHD(axisX);
			}
			// A single sweeping axis is enough to keep ZFD from drawing the grid behind the series
			// in Standard order.
			bool noSweepingAxes = true;
			int xAxisCount = (this.m_viewXY.m_listXAxes != null) ? this.m_viewXY.m_listXAxes.Count : 0;
			for (int index = 0; index < xAxisCount; index++)
			{
				Arction.Wpf.SemibindableCharting.Axes.AxisX axisX = this.m_viewXY.m_listXAxes[index];
				if (axisX.m_enumScrollMode == XAxisScrollMode.Sweeping) noSweepingAxes = false;
			}
			// In Standard order the grid is drawn before the series; in FrontOfSeries order the
			// same calls run after the series loop.
			if (this.m_viewXY.m_axisLayout.m_gridVisibilityOrder == GridVisibilityOrder.Standard)
			{
				if (noSweepingAxes) this.ZFD(xAxisCount);
				this.RHD(false, true);
			}
			IList<Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeriesBase> allLineSeries = this.m_viewXY.GetAllLineSeries();
			IList<Arction.Wpf.SemibindableCharting.SeriesXY.HighLowSeriesBase> allHighLowSeries = this.m_viewXY.GetAllHighLowSeries();
			foreach (Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeriesBase lineSeries in allLineSeries)
			{
				if (lineSeries.m_mouseHighlight == MouseOverHighlight.Blink)
				{
					// Blink-highlighted series that are in a non-None state or report highlighting
					// get KEC(false) before redrawing.
					if (lineSeries.I != MouseOverHighlightState.None || lineSeries.IsHighlighted()) lineSeries.KEC(false);
				}
			}
			foreach (Arction.Wpf.SemibindableCharting.SeriesXY.HighLowSeriesBase highLowSeries in allHighLowSeries)
			{
				if (highLowSeries.m_mouseHighlight == MouseOverHighlight.Blink && highLowSeries.I != MouseOverHighlightState.None || highLowSeries.IsHighlighted()) highLowSeries.KEC(false);
			}
			// TCC, the band lists, the DOB flags and the cursor rectangles are reset every frame,
			// so nothing from the previous frame is left in them.
			this.m_viewXY.TCC.Clear();
			IList<Arction.Wpf.SemibindableCharting.SeriesXY.Band> bands = this.m_viewXY.m_listBands;
			if (bands == null) bands = A.ZB<Arction.Wpf.SemibindableCharting.SeriesXY.Band>.A;
			foreach (Arction.Wpf.SemibindableCharting.SeriesXY.Band band in bands)
			{
				band.DOB = true;
				if (band.YNB != null) band.YNB.Clear();
				if (band.ZNB != null) band.ZNB.Clear();
			}
			IList<Arction.Wpf.SemibindableCharting.SeriesXY.ConstantLine> constantLines = this.m_viewXY.m_listConstantLineSeries;
			if (constantLines == null) constantLines = A.ZB<Arction.Wpf.SemibindableCharting.SeriesXY.ConstantLine>.A;
			foreach (Arction.Wpf.SemibindableCharting.SeriesXY.ConstantLine constantLine in constantLines)
			{
				constantLine.DOB = true;
			}
			IList<Arction.Wpf.SemibindableCharting.Views.ViewXY.LineSeriesCursor> cursors = this.m_viewXY.m_listCursors;
			if (cursors == null) cursors = A.ZB<Arction.Wpf.SemibindableCharting.Views.ViewXY.LineSeriesCursor>.A;
			foreach (Arction.Wpf.SemibindableCharting.Views.ViewXY.LineSeriesCursor cursor in cursors)
			{
				// An empty rectangle at (-1,-1) is kept unless drawing sets a new one.
				cursor.m_rectVerticalLine = new RectangleF(-1f, -1f, 0f, 0f);
			}
			this.ECD();
			// FZ is static and is built only once, from the BDC of the first chart that reaches
			// this line; later calls and other instances reuse it.
			if (LightningChartUltimate.FZ == null)
			{
				this.m_rd.MakeRectangle(this.m_viewXY.BDC, 0.0, Color.White, Color.White, ref LightningChartUltimate.FZ);
			}
			bool bAnimating = false;
			this.LS = this.JS;
			this.MS = this.KS;
			this.NS = this.QZ;
			this.PS = this.SZ;
			for (int axisIndex = 0; axisIndex < xAxisCount; axisIndex++)
			{
				Arction.Wpf.SemibindableCharting.Axes.AxisX axisX = this.m_viewXY.m_listXAxes[axisIndex];
				bool isSweeping = axisX.m_enumScrollMode == XAxisScrollMode.Sweeping;
				// Any scroll mode other than None counts as animating; the flag is later passed to
				// NHD.
				bAnimating |= axisX.m_enumScrollMode != XAxisScrollMode.None;
				if (isSweeping)
				{
					int pass = 1;
					// Pass 2 starts once the scroll position enters the gap. Example: minimum 0,
					// maximum 100 and a 10% gap give an offset of 10. A scroll position of 95
					// exceeds 90, so pass 2 applies; a position of 80 stays in pass 1.
					double sweepingRange = axisX.m_dMaximum - axisX.m_dMinimum;
					double offsetValues = axisX.m_dSweepingGapPercents * sweepingRange / 100.0;
					if (axisX.m_dScrollPos > axisX.m_dMaximum - offsetValues) pass = 2;
					if (pass == 1)
					{
						axisX.UK = this.m_viewXY.BDC;
						// With a margin border, the clip grows one pixel on each side so edge
						// pixels are included.
						if (this.m_viewXY.m_tbMarginBorder.CHC())
						{
							axisX.UK.X -= 1;
							axisX.UK.Y -= 1;
							axisX.UK.Width += 2;
							axisX.UK.Height += 2;
						}
						int segmentIndexGrid = axisX.m_iGridSegmentIndex;
						// A valid grid segment index narrows the clip vertically to that segment's
						// top and bottom while keeping UK's horizontal extent. Example: top 150
						// and bottom 300 give a height of 150.
						if (segmentIndexGrid >= 0 && segmentIndexGrid < this.m_viewXY.XCC.SegmentCount)
						{
							RectangleF clipRect = new RectangleF((float)axisX.UK.Left, this.m_viewXY.XCC.SegmentTops[segmentIndexGrid], (float)axisX.UK.Width, this.m_viewXY.XCC.SegmentBottoms[segmentIndexGrid] - this.m_viewXY.XCC.SegmentTops[segmentIndexGrid]);
							this.m_rd.SetClipRect(clipRect);
						}
						else
						{
							this.m_rd.SetClipRect(axisX.UK);
						}
						this.XFD(0, pass, intensityDrawnUpfront, noSweepingAxes, axisIndex, axisX, axisX.ZK.A);
					}
					else
					{
						// New data starts one range minus the gap before the scroll position.
						// Example: position 150, range 100 and offset 10 give a start of 60, and
						// UK runs from DRC(60) to the right margin.
						double sweepingStart = axisX.m_dScrollPos - sweepingRange + offsetValues;
						axisX.UK.X = MathRoutines.RoundToInt(axisX.DRC(sweepingStart, false));
						axisX.UK.Y = this.m_viewXY.BDC.Y;
						axisX.UK.Height = this.m_viewXY.BDC.Height;
						axisX.UK.Width = this.KS - this.m_viewXY.m_iMarginRight - axisX.UK.X - 1;
						if (axisX.m_bReversed)
						{
							int newX = this.m_viewXY.BDC.X;
							axisX.UK.X = newX;
							axisX.UK.Width = MathRoutines.RoundToInt(axisX.DRC(sweepingStart, false)) - newX - 1;
						}
						else
						{
							axisX.UK.X = MathRoutines.RoundToInt(axisX.DRC(sweepingStart, false));
							axisX.UK.Width = this.KS - this.m_viewXY.m_iMarginRight - axisX.UK.X - 1;
						}
						axisX.UK.Y = this.m_viewXY.BDC.Y;
						axisX.UK.Height = this.m_viewXY.BDC.Height;
						if (this.m_viewXY.m_tbMarginBorder.CHC())
						{
							axisX.UK.Y -= 1;
							axisX.UK.Height += 2;
							axisX.UK.Width += 1;
						}
						Rectangle graphRect = this.m_viewXY.BDC;
						// The gap in pixels is KS minus both margins, scaled by the gap percent.
						// Example: 800 and 10% give 80.
						int offsetPoints = MathRoutines.RoundToInt((this.KS - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight) * axisX.m_dSweepingGapPercents / 100.0);
						if (axisX.m_bReversed)
						{
							// VK covers the older sweep, starting at DRC(scroll position minus
							// range). When the gap pushes it past the graph edge, its width or X
							// is trimmed by offsetPoints.
							int newLeft = MathRoutines.RoundToInt(axisX.DRC(axisX.m_dScrollPos - sweepingRange, false));
							axisX.VK.X = newLeft;
							if (newLeft - offsetPoints < graphRect.Left)
							{
								axisX.VK.Width = graphRect.Right - graphRect.Left - offsetPoints;
							}
							else
							{
								axisX.VK.Width = graphRect.Right - newLeft;
							}
						}
						else
						{
							// Example: newRight 700, offsetPoints 80 and a right edge of 750
							// overflow by 30, so VK.X moves 30 pixels right of the graph's left
							// edge.
							int newRight = MathRoutines.RoundToInt(axisX.DRC(axisX.m_dScrollPos - sweepingRange, false));
							axisX.VK.X = graphRect.X;
							if (newRight + offsetPoints > this.KS - this.m_viewXY.m_iMarginRight)
							{
								axisX.VK.X += newRight + offsetPoints - (this.KS - this.m_viewXY.m_iMarginRight);
							}
							axisX.VK.Width = newRight - axisX.VK.X;
						}
						axisX.VK.Y = graphRect.Y;
						axisX.VK.Height = graphRect.Height;
						if (this.m_viewXY.m_tbMarginBorder.CHC())
						{
							axisX.VK.X -= 1;
							axisX.VK.Y -= 1;
							axisX.VK.Height += 2;
							axisX.VK.Width += 1;
						}
						if (axisX.UK.Width > 0)
						{
							int segmentIndexGrid2 = axisX.m_iGridSegmentIndex;
							if (segmentIndexGrid2 >= 0 && segmentIndexGrid2 < this.m_viewXY.XCC.SegmentCount)
							{
								RectangleF clipRect2 = new RectangleF((float)axisX.UK.Left, this.m_viewXY.XCC.SegmentTops[segmentIndexGrid2], (float)axisX.UK.Width, this.m_viewXY.XCC.SegmentBottoms[segmentIndexGrid2] - this.m_viewXY.XCC.SegmentTops[segmentIndexGrid2]);
								this.m_rd.SetClipRect(clipRect2);
							}
							else
							{
								this.m_rd.SetClipRect(axisX.UK);
							}
							// New data in UK is drawn from ZK.A with index 0. UK is then widened
							// to the full JS height and the clip cleared, so later drawing is no
							// longer confined to it.
							axisX.WK = 0;
							this.XFD(0, pass, intensityDrawnUpfront, noSweepingAxes, axisIndex, axisX, axisX.ZK.A);
							axisX.UK.Y = 0;
							axisX.UK.Height = this.JS;
							if (axisX.m_bReversed)
							{
								axisX.UK.Width = this.KS - axisX.UK.Right;
							}
							else
							{
								axisX.UK.Width = this.KS - axisX.UK.X;
							}
							this.m_rd.SetClipRect(Rectangle.Empty);
						}
						if (axisX.VK.Width > 0)
						{
							int segmentIndexGrid3 = axisX.m_iGridSegmentIndex;
							if (segmentIndexGrid3 >= 0 && segmentIndexGrid3 < this.m_viewXY.XCC.SegmentCount)
							{
								RectangleF clipRect3 = new RectangleF((float)axisX.VK.Left, this.m_viewXY.XCC.SegmentTops[segmentIndexGrid3], (float)axisX.VK.Width, this.m_viewXY.XCC.SegmentBottoms[segmentIndexGrid3] - this.m_viewXY.XCC.SegmentTops[segmentIndexGrid3]);
								this.m_rd.SetClipRect(clipRect3);
							}
							else
							{
								this.m_rd.SetClipRect(axisX.VK);
							}
							// Old data in VK is drawn from ZK.C with index 1.
							this.XFD(1, pass, intensityDrawnUpfront, noSweepingAxes, axisIndex, axisX, axisX.ZK.C);
							axisX.VK.Height = this.JS;
							this.m_rd.SetClipRect(Rectangle.Empty);
						}
					}
				}
				else
				{
					// AGD supplies the clip rectangle for non-sweeping axes.
					axisX.UK = this.AGD(axisX);
					int segmentIndexGrid4 = axisX.m_iGridSegmentIndex;
					if (segmentIndexGrid4 >= 0 && segmentIndexGrid4 < this.m_viewXY.XCC.SegmentCount)
					{
						RectangleF clipRect4 = new RectangleF((float)axisX.UK.Left, this.m_viewXY.XCC.SegmentTops[segmentIndexGrid4], (float)axisX.UK.Width, this.m_viewXY.XCC.SegmentBottoms[segmentIndexGrid4] - this.m_viewXY.XCC.SegmentTops[segmentIndexGrid4]);
						this.m_rd.SetClipRect(clipRect4);
					}
					else
					{
						this.m_rd.SetClipRect(axisX.UK);
					}
					if (axisX.ZK.A != null && 0 < axisX.ZK.A.Count)
					{
						// QZ, SZ and the left and right margins are restored after XFD, so the
						// next axis starts from the same values even if XFD alters them.
						int savedQZ = this.QZ;
						int savedSZ = this.SZ;
						int savedMarginLeft = this.m_viewXY.m_iMarginLeft;
						int savedMarginRight = this.m_viewXY.m_iMarginRight;
						this.XFD(0, 1, intensityDrawnUpfront, noSweepingAxes, axisIndex, axisX, axisX.ZK.A);
						this.QZ = savedQZ;
						this.SZ = savedSZ;
						this.m_viewXY.m_iMarginLeft = savedMarginLeft;
						this.m_viewXY.m_iMarginRight = savedMarginRight;
					}
				}
				if (axisX.m_triggering != null && axisX.m_triggering.m_staticXGridMajorOptions != null && axisX.m_triggering.m_staticXGridMajorOptions.m_bVisible)
				{
					if (axisX.m_triggering.m_staticXGridMinorOptions.m_bVisible && !axisX.m_triggering.m_staticXGridMinorOptions.m_bBehind) this.YHD(axisX);
					if (!axisX.m_triggering.m_staticXGridMajorOptions.m_bBehind) this.ZHD(axisX);
				}
			}
			if (this.m_viewXY.m_axisLayout.m_gridVisibilityOrder == GridVisibilityOrder.FrontOfSeries)
			{
				this.ZFD(xAxisCount);
				this.RHD(false, true);
			}
			// RHD(true, false) follows AID, after the series and all grids; then the clip is
			// cleared and VFD runs.
			this.AID();
			this.RHD(true, false);
			this.m_rd.SetClipRect(Rectangle.Empty);
			this.VFD();
			IList<Arction.Wpf.SemibindableCharting.Axes.AxisX> xAxes5 = this.m_viewXY.m_listXAxes;
			if (xAxes5 == null) xAxes5 = A.ZB<Arction.Wpf.SemibindableCharting.Axes.AxisX>.A;
			foreach (Arction.Wpf.SemibindableCharting.Axes.AxisX axisX in xAxes5)
			{
				axisX.YK = false;
			}
			// The current clip is read back and set again unchanged before KHD and NHD.
			RectangleF currentClipRect = this.m_rd.GetClipRect();
			this.m_rd.SetClipRect(currentClipRect);
			if (LightningChartUltimate._featureNumbers[8] > 0)
			{
				this.KHD();
				this.NHD(bAnimating);
			}
			if (this.m_viewXY.ZoomPanState == Arction.Wpf.SemibindableCharting.Views.View2D.WK.F)
			{
				// A non-empty AVB is drawn with CVB, filled first unless its fill style is None. A
				// non-empty BVB also draws DVB.
				if (this.m_viewXY.AVB != RectangleF.Empty)
				{
					if (this.m_viewXY.m_zoomPanOptions.m_zoomRectFill.m_enumStyle != FillStyle.None)
					{
						this.HHD(this.m_viewXY.AVB, this.m_viewXY.m_zoomPanOptions.m_zoomRectFill, true, this.m_viewXY.ADC);
					}
					this.m_rd.DrawWithDrawData(this.m_viewXY.CVB);
				}
				if (this.m_viewXY.BVB != RectangleF.Empty)
				{
					if (this.m_viewXY.m_zoomPanOptions.m_zoomOutRectFill.m_enumStyle != FillStyle.None)
					{
						this.HHD(this.m_viewXY.BVB, this.m_viewXY.m_zoomPanOptions.m_zoomOutRectFill, true, this.m_viewXY.ADC);
					}
					this.m_rd.DrawWithDrawData(this.m_viewXY.CVB);
					this.m_rd.DrawWithDrawData(this.m_viewXY.DVB);
				}
			}
			// ADC gets the rectangle saved after FHD, undoing the one-pixel shift for code that
			// reads it after this method.
			this.m_viewXY.ADC = savedGraphRect;
			// VY and SCB are cleared only when the device is valid and the map's CF, DF and NCB
			// all exist.
			if (this.m_rd != null && this.m_rd.IsValidDevice() && this.m_viewXY != null && this.m_viewXY.m_listYAxes != null && this.m_viewXY.m_listXAxes != null && this.m_viewXY.m_map != null && this.m_viewXY.m_map.CF != null && this.m_viewXY.m_map.DF != null && this.m_viewXY.m_map.NCB != null)
			{
				LightningChartUltimate.VY = false;
				this.m_viewXY.m_map.SCB = false;
			}
			IList<Arction.Wpf.SemibindableCharting.Annotations.AnnotationXY> annotations = this.m_viewXY.m_listAnnotations;
			if (annotations == null) annotations = A.ZB<Arction.Wpf.SemibindableCharting.Annotations.AnnotationXY>.A;
			foreach (Arction.Wpf.SemibindableCharting.Annotations.AnnotationXY annotation in annotations)
			{
				// Annotations rendered behind axes are skipped here. The others use MB's range
				// when MB is set, otherwise the first X axis, which the check at the top of the
				// method required to exist.
				if (annotation.m_bVisible && !annotation.m_bRenderBehindAxes)
				{
					if (annotation.MB != null)
					{
						this.QJD(annotation.MB.m_dMinimum, annotation.MB.m_dMaximum, 0, 1, Rectangle.Empty, annotation, null);
					}
					else
					{
						this.QJD(this.m_viewXY.m_listXAxes[0].m_dMinimum, this.m_viewXY.m_listXAxes[0].m_dMaximum, 0, 1, Rectangle.Empty, annotation, null);
					}
					// Each annotation drawn in this pass is appended to the static EZ list.
					LightningChartUltimate.EZ.Add(annotation);
				}
			}
			if (LightningChartUltimate._featureNumbers[8] > 0) this.DKD();
			// m_bResizing is cleared only on this full path; the early returns leave it unchanged.
			this.m_viewXY.m_bResizing = false;
			this.m_viewXY.MCE();
		}
	}
}
