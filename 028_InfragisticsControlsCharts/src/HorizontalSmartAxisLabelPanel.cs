using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// Horizontal panel for the smart axis labels.
	/// </summary>
	public class HorizontalSmartAxisLabelPanel : HorizontalAxisLabelPanelBase
	{
		private char[] _wrapChars = new char[] { ' ', '\0' };
		private List<string> _allLabels;
		private List<string> _visibleLabels;
		private List<Rect> _labelBounds;
		private double _categoryWidth;
		private Rect _gridAreaRect;
		private bool _locked;
		private bool _shouldResize;
		private List<List<Rect>> _labelMap;
		private Rect _actualPanelBounds;
		private bool _labelViewportSizeChanged;
		private bool _labelWindowRectChanged;
		private double _maxPanelHeight;
		private int _minAxisInterval;
		private bool _wrapTextFlag;
		private Axis _matchingAxis;
		private Size _currentBestFontLabelSize;
		private bool _isPanning;
		private string _longestLabel;
		private string _longestNonBreakingLabel;
		private SmartAxisLabelDisplayType _displayType;
		private Dictionary<int, FontMappingInfo> _fontInfoMap;

		#region Public Properties

		/// <summary>
		/// Gets the resolved extent based on extent type.
		/// </summary>
		public double Extent
		{
			get
			{
				return Axis.SmartAxisExtent;
			}
		}

		/// <summary>
		/// The actual extent of the axis label section.
		/// </summary>
		public double ActualExtent
		{
			get
			{
				return Axis.ActualSmartAxisExtent;
			}
			set
			{
				Axis.ActualSmartAxisExtent = value;
			}
		}

		/// <summary>
		/// The minimum axis label extent.
		/// </summary>
		public double MinimumExtent
		{
			get
			{
				return Axis.SmartAxisMinimumExtent;
			}
		}

		/// <summary>
		/// The maximum axis label extent.
		/// </summary>
		public double MaximumExtent
		{
			get
			{
				return Axis.SmartAxisMaximumExtent;
			}
		}

		/// <summary>
		/// Gets the axis label extent type.
		/// </summary>
		public AxisExtentType ExtentType
		{
			get
			{
				return Axis.SmartAxisExtentType;
			}
		}

		/// <summary>
		/// Gets the axis labels angle.
		/// </summary>
		public double Angle
		{
			get
			{
				return Axis.SmartAxisAngle;
			}
		}

		/// <summary>
		/// The actual axis labels angle.
		/// </summary>
		public double ActualAngle
		{
			get
			{
				return Axis.ActualSmartAxisAngle;
			}
			private set
			{
				Axis.ActualSmartAxisAngle = value;
			}
		}

		/// <summary>
		/// Gets the minimum axis labels angle.
		/// </summary>
		public double MinimumAngle
		{
			get { return Axis.SmartAxisMinimumAngle; }
		}

		/// <summary>
		/// Gets the maximum axis labels angle.
		/// </summary>
		public double MaximumAngle
		{
			get { return Axis.SmartAxisMaximumAngle; }
		}

		/// <summary>
		/// Gets the font being used.
		/// </summary>
		public Infragistics.FontInfo Font
		{
			get
			{
				return Axis.SmartAxisFont;
			}
		}

		/// <summary>
		/// Gets the user defined axis label font size.
		/// </summary>
		public double FontSize
		{
			get
			{
				return Axis.SmartAxisFontSize;
			}
		}

		/// <summary>
		/// Gets the actual font size used at run time.
		/// </summary>
		public double ActualFontSize
		{
			get
			{
				return Axis.ActualSmartAxisFontSize;
			}
			private set
			{
				Axis.ActualSmartAxisFontSize = value;
			}
		}

		/// <summary>
		/// Gets the minimum axis label font size.
		/// </summary>
		public double MinimumFontSize
		{
			get
			{
				return Axis.SmartAxisMinimumFontSize;
			}
		}

		/// <summary>
		/// Gets the maximum axis label font size.
		/// </summary>
		public double MaximumFontSize
		{
			get
			{
				return Axis.SmartAxisMaximumFontSize;
			}
		}

		/// <summary>
		/// Gets the user defined number of stagger levels.
		/// </summary>
		public int NumberOfStaggerLevels
		{
			get
			{
				return Axis.SmartAxisNumberOfStaggerLevels;
			}
		}

		/// <summary>
		/// The minimum allowed number of levels for the staggered rendering.
		/// </summary>
		public int MinimumStaggerLevels
		{
			get
			{
				return Axis.SmartAxisMinimumStaggerLevels;
			}
		}

		/// <summary>
		/// The maximum allowed number of levels for the staggered rendering.
		/// </summary>
		public int MaximumStaggerLevels
		{
			get
			{
				return Axis.SmartAxisMaximumStaggerLevels;
			}
		}

		/// <summary>
		/// The actual number of stagger levels.
		/// </summary>
		public int ActualNumberOfStaggerLevels
		{
			get
			{
				return Axis.ActualSmartAxisNumberOfStaggerLevels;
			}
			private set
			{
				Axis.ActualSmartAxisNumberOfStaggerLevels = value;
			}
		}

		/// <summary>
		/// Gets the vertical alignment of the labels.
		/// </summary>
		public VerticalAlignment VerticalAlignment
		{
			get
			{
				return Axis.SmartAxisVerticalAlignment;
			}
		}

		/// <summary>
		/// The distance that the axis will separate from the top of the axis labels.
		/// </summary>
		public double TopMargin
		{
			get
			{
				return Axis.SmartAxisTopMargin;
			}
		}

		/// <summary>
		/// Lines closer than this value will be dropped.
		/// </summary>
		public double ProximityMargin
		{
			get
			{
				return Axis.SmartAxisProximityMargin;
			}
		}

		/// <summary>
		/// Gets the available category width.
		/// </summary>
		public double CategoryWidth
		{
			get
			{
				return _categoryWidth;
			}
		}

		/// <summary>
		/// Returns the longest label displayed in the axis labels.
		/// </summary>
		public string LongestLabel
		{
			get
			{
				return _longestLabel;
			}
			set
			{
				_longestLabel = value;
			}
		}

		/// <summary>
		/// The longest label with breaking characters removed. I.e., it contains no breaking characters.
		/// </summary>
		public string LongestNonBreakingLabel
		{
			get { return _longestNonBreakingLabel; }
			set { _longestNonBreakingLabel = value; }
		}

		/// <summary>
		/// Indicates the overall display type used in the smart axis label panel.
		/// </summary>
		public SmartAxisLabelDisplayType DisplayType
		{
			get { return _displayType; }
			private set { _displayType = value; }
		}

		#endregion //Public Properties
		#region Private Properties

		internal bool ShouldResize
		{
			get
			{
				return _shouldResize;
			}
			set
			{
				// The flag is sticky: once true it cannot be cleared through this setter, only by
				// writing the field directly as MakeDirty does.
				_shouldResize = _shouldResize ? true : value;
			}
		}

		internal bool LabelsChanged()
		{
			int count = this.LabelDataContext.Count;
			int numLabels = _visibleLabels.Count;

			if (numLabels != count)
			{
				return true;
			}

			for (int i = 0; i < count; i++)
			{
				string newLabel = this.HorizontalView.GetLabel(LabelDataContext[i]);
				string oldLabel = _visibleLabels[i];

				if (newLabel != oldLabel)
				{
					return true;
				}
			}

			return false;
		}


		internal void Lock()
		{
			_locked = true;
		}

		internal void Unlock()
		{
			ResetFlags();
			_locked = false;
		}

		internal override AxisLabelPanelBaseView CreateView()
		{
			return new HorizontalSmartAxisLabelPanelView(this);
		}

		internal override void OnViewCreated(AxisLabelPanelBaseView view)
		{
			base.OnViewCreated(view);
			HorizontalView = (HorizontalSmartAxisLabelPanelView)view;
		}

		internal HorizontalSmartAxisLabelPanelView HorizontalView
		{
			get;
			set;
		}

		internal Dictionary<int, FontMappingInfo> FontInfoMap
		{
			get
			{
				return _fontInfoMap;
			}
			set
			{
				_fontInfoMap = value;
			}
		}

		#endregion //Private Properties
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="HorizontalSmartAxisLabelPanel"/> class.
		/// </summary>
		public HorizontalSmartAxisLabelPanel()
		{
			_allLabels = new List<string>();
			_labelBounds = new List<Rect>();
			_visibleLabels = new List<string>();
			_labelMap = new List<List<Rect>>();
			_shouldResize = true;
			_locked = false;
			_labelViewportSizeChanged = false;
			_labelWindowRectChanged = false;
			_categoryWidth = 0;
			_maxPanelHeight = -1;
			_wrapTextFlag = true;
			_isPanning = false;
			_fontInfoMap = new Dictionary<int, FontMappingInfo>();
		}
		#endregion //Constructor
		#region Private Methods

		internal bool IsHorizontal(double angle)
		{
			// Only exact multiples of 180 count as horizontal; 179.9 counts as rotated.
			if (angle % 180 == 0)
			{
				return true;
			}

			return false;
		}

		internal bool IsPositive(double value)
		{
			if (!(IsNumber(value)))
			{
				return false;
			}
			if (value <= 0)
			{
				return false;
			}
			return true;
		}

		internal bool IsNotNegative(double value)
		{
			if (!(IsNumber(value)))
			{
				return false;
			}
			if (value < 0)
			{
				return false;
			}
			return true;
		}

		internal bool IsNumber(double value)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
			{
				return false;
			}
			return true;
		}

		internal double ResolveTopMargin()
		{
			double margin = 0;


			//title is above labels, so only incorporate labels + tickmark space and title
			//title is below labels, so only incorporate tickmark space
			//no title so just return margin
			if (this.ActualLabelLocation == AxisLabelsLocation.OutsideTop || 
				this.ActualLabelLocation == AxisLabelsLocation.InsideTop)
			{
				// For top labels the title sits between axis and labels, so its height is added to
				// the offset.
				margin += GetTitleHeightBounds() + TopMargin;
			}

			if (this.ActualLabelLocation == AxisLabelsLocation.OutsideBottom || 
				this.ActualLabelLocation == AxisLabelsLocation.InsideBottom)
			{
				margin += this.Axis.ActualTickLength + TopMargin;
			}

			return margin;
		}

		internal void ResolveUserAngle()
		{
			double minAngle = 0;
			if (IsNumber(MinimumAngle))
			{
				minAngle = MinimumAngle;
			}

			double maxAngle = 180;
			if (IsNumber(MaximumAngle))
			{
				maxAngle = MaximumAngle;
			}

			if (IsUserAngle())
			{
				//angle must satisfy the min/max angle constraints and be in 0-180
				double userAngle = this.GetSmartAxisSimplifiedAngle(this.Angle);


				if (userAngle < minAngle)
				{
					userAngle = minAngle;
				}

				if (userAngle > maxAngle)
				{
					userAngle = maxAngle;
				}

				this.ActualAngle = this.GetSmartAxisSimplifiedAngle(userAngle);
			}
		}

		private void ResetFlags()
		{
			_wrapTextFlag = true;
		}

		#endregion //Private Methods
		#region Protected Methods

		/// <summary>
		/// Gets the desired extent of the axis label panel.
		/// </summary>
		/// <param name="gridAreaRect"></param>
		/// <returns></returns>
		protected internal override double GetDesiredExtent(Rect gridAreaRect)
		{
			// The extent is computed once per lock cycle; while locked the last ActualExtent is
			// returned unchanged until Unlock is called.
			if (_locked == false)
			{
				if (this.Axis != null && LabelPositions != null
					&& LabelPositions.Count > 0 && LabelDataContext != null)
				{
					List<Axis> matchingAxes = this.Axis.Chart.FindMatchingAxes(this.Axis);
					if (matchingAxes != null && matchingAxes.Count > 0)
					{
						_matchingAxis = matchingAxes[0];

						// The extent of the matching axis panel is needed to know where the plot
						// starts, so layout waits until that panel has a size or its labels are
						// collapsed.
						if (_matchingAxis.LabelPanel.WidthAndHeightAreSet
							|| _matchingAxis.LabelSettings.Visibility == Visibility.Collapsed)
						{
							double panelLayoutedLeft = _matchingAxis.LabelPanel.Extent + gridAreaRect.Left;

							double top = LabelViewport.Top;

							double gridAreaThatCouldBePossiblyCoveredByLabels = gridAreaRect.Width - panelLayoutedLeft;
							double size = Double.MaxValue;

							_gridAreaRect = new Rect(panelLayoutedLeft,
								gridAreaRect.Top,
								gridAreaThatCouldBePossiblyCoveredByLabels,
								gridAreaRect.Height);



							// Rendering the axis first refreshes LabelPositions and the data
							// context that the size calculation reads.
							this.Axis.DoRenderAxis(false);

							_actualPanelBounds = new Rect(panelLayoutedLeft, top,
									gridAreaThatCouldBePossiblyCoveredByLabels,
									this.ActualExtent);

							// Height is passed as Double.MaxValue so that, without a maximum
							// extent, the height limit is unbounded.
							this.CalculatePanelSize(new Size(gridAreaThatCouldBePossiblyCoveredByLabels, size));
							this.Lock();

							//need to invoke invalidate measure after the control is locked
							//because SmartLabelPanel skips the measure and returns the previous value
							//when the panel is not locked 
							this.Axis.View.LabelNeedRearrange();
						}
					}
				}
			}

			return this.ActualExtent;
		}

		internal double GetLabelPosition(int index)
		{
			if (LabelPositions.Count > index)
			{
				return LabelPositions[index].Value;
			}
			return 0;
		}

		internal void CreateFontInfoMap()
		{
			this.FontInfoMap.Clear();

			FontInfo fontInfo = Font.CopyFontInfo();

			double categoryWidth = this.GetAvailableCategoryWidth();

			// One entry per whole font size from 4 up to the maximum, each holding the tallest
			// wrapped label at the current category width; the map must be rebuilt when the
			// category width changes.
			for (int i = 4; i <= MaximumFontSize; i++)
			{
				FontInfo currFontInfo = FontUtil.GetFontWithNewFontSize(fontInfo, i);
				GetTallestLabel(categoryWidth, currFontInfo);
			}
		}

		internal double FetchFontHeightForFontSize(int fontSize)
		{
			double height = 0;
			if (this.FontInfoMap.ContainsKey(fontSize))
			{
				FontMappingInfo fontMappingInfo = this.FontInfoMap[fontSize];
				height = fontMappingInfo.FontHeight;
			}
			else
			{
				FontInfo currFont = FontUtil.GetFontWithNewFontSize(Font, fontSize);
				height = FontUtil.GetCurrentFontHeight(currFont);
			}
			return height;
		}

		#endregion //Protected Methods
		#region Private Methods
		
		private double GetLongestNonBreakingLabelWidth(string label, double fontSize)
		{
			double longestWidth = 0;
			double currWidth = 0;
			FontInfo info = FontUtil.GetFontWithNewFontSize(Font, fontSize);
			List<string> nonBreakingStrings = HorizontalView.SplitString(label, _wrapChars);
			foreach (string text in nonBreakingStrings)
			{
				currWidth = FontUtil.MeasureStringWidth(text, info);
				if (currWidth > longestWidth)
				{
					longestWidth = currWidth;
				}
			}

			return longestWidth;
		}

		private string ResolveLongestNonBreakingLabel()
		{
			string text = "";

			double longestWidth = 0;
			double currWidth = 0;
			// The longest text is chosen at a fixed 16-point font, so the choice does not depend
			// on the font size being tried.
			FontInfo info = FontUtil.GetFontWithNewFontSize(Font, 16);
			foreach (string label in _allLabels)
			{
				List<string> nonBreakingStrings = HorizontalView.SplitString(label, _wrapChars);
				foreach (string nonBreaking in nonBreakingStrings)
				{
					currWidth = FontUtil.MeasureStringWidth(nonBreaking, info);
					if (currWidth > longestWidth)
					{
						text = nonBreaking;
						longestWidth = currWidth;
					}
				}
			}

			return text;
		}

		private string ResolveLongestLabel()
		{
			string text = "";

			double longestWidth = 0;
			double currWidth = 0;
			FontInfo info = FontUtil.GetFontWithNewFontSize(Font, 16);
			foreach (string label in _allLabels)
			{
				currWidth = FontUtil.MeasureStringWidth(label, info);
				if (currWidth > longestWidth)
				{
					text = label;
					longestWidth = currWidth;
				}
			}

			return text;
		}

		private string GetTallestLabel(double width, FontInfo fontInfo)
		{
			string tallestLabel = "";
			double tallestHeight = 0;
			double currHeight = 0;

			foreach (string label in _allLabels)
			{
				currHeight = FontUtil.MeasureMultilineStringHeight(label, fontInfo, width);
				if (currHeight > tallestHeight)
				{
					tallestLabel = label;
					tallestHeight = currHeight;
				}
			}

			// The key is the font size truncated to an int, so fractional sizes share an entry.
			int fontSize = (int) fontInfo.FontSize.Value;
			if (this.FontInfoMap.ContainsKey(fontSize))
			{
				this.FontInfoMap[fontSize].TallestLabel = tallestLabel;
				this.FontInfoMap[fontSize].TallestLabelHeight = tallestHeight;
			}
			else
			{
				FontMappingInfo infoMapping = new FontMappingInfo();
				infoMapping.TallestLabelHeight = tallestHeight;
				infoMapping.TallestLabel = tallestLabel;
				infoMapping.FontHeight = FetchFontHeightForFontSize(fontSize);
				
				this.FontInfoMap.Add(fontSize, infoMapping);
			}

			return tallestLabel;
		}

		private bool HasBreakingChars(string text)
		{
			for (int j = 0; j < _wrapChars.Length; j++)
			{
				for (int i = 0; i < text.Length; i++)
				{
					if (FontUtil.CharsEqual(text, i, _wrapChars, j))
					{
						return true;
					}
				}
			}
			return false;
		}

		private void RecreateAllLabels()
		{
			_allLabels.Clear();

			if (this.Axis.IsDateTime)
			{
				// Aggregated date-time axes take the labels from the data context as they are,
				// without sampling by interval.
				if (((CategoryDateTimeXAxis)this.Axis).DisplayType ==
						CategoryDateTimeAxisDisplayType.Aggregate)
				{
					for (int i = 0; i < this.LabelDataContext.Count; i++)
					{
						string label = this.HorizontalView.GetLabel(this.LabelDataContext[i]);
						_allLabels.Add(label);
					}

					return;
				}
			}

			double axisInterval = this.Axis.GetAxisInterval();
			// A NaN or below-one interval would stall the stepping loop below, so it falls back to
			// every item.
			if (double.IsNaN(axisInterval) || axisInterval < 1)
			{
				axisInterval = 1;
			}

			// The cast truncates, so an interval of 2.7 steps by 2.
			int intervalInt = (int)axisInterval;
			IFastItemsSource fis = ((CategoryAxisBase)this.Axis).FastItemsSource;
			for (int i = 0; i < fis.Count; i += intervalInt)
			{
				string label = HorizontalView.GetLabel(fis[i]);
				_allLabels.Add(label);
			}
		}


		private List<string> GetVisibleLabels()
		{
			// Rebuilding also recomputes the longest labels, which are measured at a fixed
			// 16-point reference font.
			if (LabelsChanged() || (LabelDataContext.Count != 0 && LabelDataContext.Count != _visibleLabels.Count))
			{
				RecreateAllLabels();

				_visibleLabels.Clear();

				foreach (var visibleLabel in LabelDataContext)
				{
					string c = HorizontalView.GetLabel(visibleLabel);
					_visibleLabels.Add(c);
				}
				LongestLabel = ResolveLongestLabel();
				LongestNonBreakingLabel = ResolveLongestNonBreakingLabel();
			}

			return _visibleLabels;
		}

		private void HideAllLabels()
		{
			this.HorizontalView.HideAllLabels();
		}

		private void CalculateCategoryWidth()
		{
			CategoryAxisBase axis = (CategoryAxisBase)this.Axis;

			double categoryWidth = 0;
			double viewportWidth = 0;
			bool useGridAreaWidth = true;

			Rect fullWindowViewport = axis.Chart.ViewportRect;
			Rect fullWindow = axis.Chart.WindowRect;
			double plotAreaMarginLeft;
			double plotAreaMarginRight;

			plotAreaMarginLeft = axis.Chart.PlotAreaMargin.Left;
			plotAreaMarginRight = axis.Chart.PlotAreaMargin.Right;

			Rect viewport = axis.GetCurrentEffectiveViewport();

			if (_gridAreaRect.IsEmpty || fullWindowViewport.IsEmpty)
			{
				useGridAreaWidth = false;
			}

			//verifying the grid area against the viewport width
			//avoids NaNs and category widths set to 0. 
			if (useGridAreaWidth && _gridAreaRect.Width != fullWindowViewport.Width)
			{
				useGridAreaWidth = false;
			}

			if (useGridAreaWidth)
			{
				viewportWidth = _gridAreaRect.Width;
			}
			else
			{
				viewportWidth = fullWindowViewport.Width;
			}



			// When zoomed in and the panel is locked, the axis computes the category size from the
			// window and viewport; otherwise it is the viewport width minus the plot margins,
			// divided by the item count times the window width.
			if (_locked && fullWindow.Width < 1)
			{
				categoryWidth = axis.GetCategorySize(axis.Chart.WindowRect, axis.Chart.ViewportRect, viewport);
			}
			else
			{
				// For example, a viewport of 800 with margins of 10 and 10, 20 items and a window
				// width of 0.5 gives (800 - 20) / (20 * 0.5) = 78 per category.
				categoryWidth = (viewportWidth - plotAreaMarginLeft - plotAreaMarginRight) /
					(axis.CachedItemsCount * fullWindow.Width);
			}


			// A negative or NaN width is not propagated as negative; Math.Max keeps it at 0 or
			// higher, and callers treat 0 as "no room".
			_categoryWidth = Math.Max(0, categoryWidth);
		}

		internal double GetAvailableCategoryWidth()
		{
			// Width of one labelled slot: the category width times the label interval minus the
			// proximity margin. For example, a width of 20 with an interval of 3 and a margin of 4
			// gives 56; it never drops below 0.
			double availableWidth = Math.Max((this.CategoryWidth * _minAxisInterval) - this.ProximityMargin, 0);
			return availableWidth;
		}

		private int GetBestMinimumInterval(double panelWidth)
		{
			if (_allLabels.Count == 0 ||
				_visibleLabels.Count == 0 ||
				this.Axis == null ||
				_matchingAxis == null)
			{
				// A result of -1 is stored as well as returned; ShouldRender and ArrangeLabels
				// read the stored value to hide every label.
				_minAxisInterval = -1;
				return -1;
			}

			//these labels need optimization
			double catWidth = this.CategoryWidth;
			double interval = this.Axis.GetAxisInterval();
			if (double.IsNaN(interval) || interval <= 0)
			{
				interval = 1;
			}

			double availableWidth = Math.Max((catWidth * interval) - this.ProximityMargin, 0);
				

			double minFontSize = IsUserFont() ? FontSize : MinimumFontSize;

			FontInfo minFontSizeInfo = FontUtil.GetFontWithNewFontSize(Font, minFontSize);

			//compute size left for the labels, acct for top margin + tick length + title height
			double emptySpaceAvailable = _maxPanelHeight - this.TopMargin - this.Axis.ActualTickLength - GetTitleHeightBounds();

			double minFontHeight = FontUtil.GetCurrentFontHeight(minFontSizeInfo);

			//verify if there's not enough space for any label to fit in even when rotated
			//at the smallest font size
			if (availableWidth < minFontHeight)
			{
				_minAxisInterval = -1;
				return -1;
			}

			string longestLabel = this.LongestLabel;
			string first = _allLabels[0];
			string last = _allLabels[_allLabels.Count - 1];

			//calculate longest label at min font size
			double longestWidth = HorizontalView.MeasureStringWidth(longestLabel, minFontSizeInfo);


			Rect containerRect = HorizontalView.GetSeriesViewerViewContainer();


			// Zooming is assumed when the first and last labels, projected at 45 degrees (width /
			// sqrt 2), overhang both sides of the container.
			bool zooming = _matchingAxis.LabelPanel.Extent -
				(HorizontalView.MeasureStringWidth(first, minFontSizeInfo) / Math.Sqrt(2)) < containerRect.Left &&
				LabelViewport.Right + (HorizontalView.MeasureStringWidth(last, minFontSizeInfo) / (Math.Sqrt(2))) > containerRect.Right;

			//the longest label at the min font size cannot fit in the available space, so
			//see if we must show it to zoom in, otherwise, fail
			if (longestWidth > emptySpaceAvailable)
			{
				// This fails only when the label is too wide, zooming pushes the end labels past
				// the container, and the label also fails to wrap within the slot.
				if (longestWidth > emptySpaceAvailable * Math.Sqrt(2) * emptySpaceAvailable)
				{
					if (zooming &&
						HorizontalView.MeasureStringWidth(LongestNonBreakingLabel, minFontSizeInfo) > availableWidth &&
						FontUtil.MeasureMultilineStringHeight(longestLabel, minFontSizeInfo, availableWidth) > emptySpaceAvailable)
					{
						_minAxisInterval = -1;
						return -1;
					}
				}
			}

			//we are good to go, set the minimum interval used and return it as well
			_minAxisInterval = (int)interval;
			return (int)interval;
		}

		protected override void WindowRectChanged(Rect oldRect, Rect newRect)
		{
			base.WindowRectChanged(oldRect, newRect);

			//check for equality for Rects
			if (oldRect.Equals(newRect))
			{
				return;
			}

			_isPanning = false;

			//check if is a pan interaction
			if (oldRect.X != newRect.X && oldRect.Width == newRect.Width)
			{
				_isPanning = true;
			}

			//check if is a zoom interaction
			if (oldRect.Width != newRect.Width)
			{
				_gridAreaRect = this.Axis.ViewportRect;
				//need to force re-measure/arrange of axis labels
				_labelWindowRectChanged = true;

				_wrapTextFlag = true;
				CalculateCategoryWidth();
			}
		}

		protected override void LabelViewportSizeChanged(Rect oldRect, Rect newRect)
		{
			base.LabelViewportSizeChanged(oldRect, newRect);

			if (newRect.IsEmpty || oldRect.Equals(newRect))
			{
				return;
			}
			_labelViewportSizeChanged = true;

			//if horizontalView is null, this is the first time we are trying to recalculate the category width
			if (HorizontalView != null)
			{
				_gridAreaRect = newRect;
				_wrapTextFlag = true;
				this.CalculateCategoryWidth();
			}
		}

		private bool ShouldRearrangeLabels()
		{
			return ShouldResize || _labelViewportSizeChanged || _labelWindowRectChanged;
		}

		private bool ShouldUseWrapping(double maxHeight)
		{
			// Wrapping is only tried when neither rotation nor stagger is requested, a maximum
			// height is known, and a previous check has not already ruled it out.
			if (ShouldUseRotation() || ShouldUseStagger() ||_maxPanelHeight <= 0 || !_wrapTextFlag)
			{
				return false;
			}

			double availableWidth = GetAvailableCategoryWidth();
			double availableHeight = maxHeight - ResolveTopMargin();

			double minFontSize = IsUserFont() ? FontSize : MinimumFontSize;
			FontInfo minFontSizeInfo = FontUtil.GetFontWithNewFontSize(Font, minFontSize);
			Rect longestLabelSize = HorizontalView.MeasureString(LongestNonBreakingLabel, minFontSizeInfo);

			// If even the longest unbreakable word does not fit one category at the smallest font,
			// wrapping cannot help; the flag caches this so later calls skip the measuring until a
			// resize or zoom resets it.
			if (longestLabelSize.Width > availableWidth ||
				longestLabelSize.Height > availableHeight)
			{
				//cache the flag so we can prevent the next call
				_wrapTextFlag = false;
				return false;
			}

			// This lookup requires CreateFontInfoMap or GetTallestLabel to have run for this font
			// size first; otherwise the indexer throws.
			FontMappingInfo info = this.FontInfoMap[(int)minFontSize];
			double tallestLabelHeight = 0;
			if (info != null)
			{
				tallestLabelHeight = info.TallestLabelHeight;
			}

			if (tallestLabelHeight > availableHeight)
			{
				_wrapTextFlag = false;
				return false;
			}

			return true;
		}

		private bool ShouldUseRotation()
		{
			//user specified angle, less then 180 but larger then 0
			//return false if user angle is either 0 or 180
			if (IsNumber(Angle))
			{
				if (IsHorizontal(Angle))
				{
					return false;
				}
				return true;
			}

			//user could have set the min angle to something that can't be horizontal
			//so should rotate
			else if (IsNumber(MinimumAngle))
			{
				if (!IsHorizontal(MinimumAngle))
				{
					return true;
				}
			}

			//user does not have this set, either violated constraints or just
			//didn't set it, so try not to rotate
			return false;
		}

		private bool ShouldUseStagger()
		{
			//user specifies a valid number of stagger levels
			if (IsUserStaggerLevels() && NumberOfStaggerLevels > 1)
			{
				return true;
			}
			//user did not specifiy a valid user specified stagger level, but min/max constraints are
			//set to stagger, so use it
			else if (MinimumStaggerLevels > 1 && MaximumStaggerLevels > 1)
			{
				return true;
			}

			//user did not specify valid stagger, and constraints are set so the current panel
			//layout can't be staggered, try not to stagger.
			return false;
		}

		internal bool IsUserFont()
		{
			if (IsNumber(FontSize) && FontSize >= MinimumFontSize && FontSize <= MaximumFontSize)
			{
				return true;
			}
			return false;
		}

		internal bool IsUserAngle()
		{
			if (IsNumber(Angle))
			{
				return true;
			}
			return false;
		}

		internal bool IsUserStaggerLevels()
		{
			if (IsPositive(NumberOfStaggerLevels) &&
				NumberOfStaggerLevels >= MinimumStaggerLevels &&
				NumberOfStaggerLevels <= MaximumStaggerLevels)
			{
				return true;
			}

			return false;
		}

		internal bool IsUserExtent()
		{
			if (IsNumber(Extent))
			{
				if (Extent >= MinimumExtent && Extent <= MaximumExtent)
				{
					return true;
				}
			}
			return false;
		}
		#endregion //Private Methods
		#region Internal Methods

		internal override bool IsHorizontalPanel()
		{
			return true;
		}

		#endregion //Internal Methods

		#region Protected Internal Methods

		protected internal override void MakeDirty()
		{
			//This will force the recalculation of the category width
			//The width of the panel depends on the size of the window,
			//so when the chart gets zoomed, the panel width changes
			_shouldResize = true;
		}

		internal double CalculateWidthForLabel(string label, double fontSize)
		{
			FontInfo fontToUse = Font.CopyFontInfo();
			fontToUse.FontSize = fontSize;
			double labelWidth = FontUtil.MeasureStringWidth(label, fontToUse);
			return labelWidth;
		}

		private double CalculateTotalWidthForFont(double fontSize)
		{
			if (this.LabelPositions.Count == 0)
			{
				return 0;
			}

			// A single label needs exactly its own width.
			if (_visibleLabels.Count == 1)
			{
				return CalculateWidthForLabel(_visibleLabels[0], fontSize);
			}

			// Width starts and ends with half of the outer labels, and each gap is the larger of
			// the position distance and the two half widths. For labels 40 and 60 wide spaced 30
			// apart: 20 + max(30, 50) + 30 = 100.
			double totalWidth = CalculateWidthForLabel(_visibleLabels[0], fontSize) / 2;
			for (int i = 0; i < _visibleLabels.Count - 1; i++)
			{
				double currentLabelPosition = GetLabelPosition(i);
				double nextLabelPosition = GetLabelPosition(i + 1);
				
				string currLabel = _visibleLabels[i];
				string nextLabel = _visibleLabels[i + 1];
				
				double widthCurrLabel = CalculateWidthForLabel(currLabel, fontSize);
				double widthNextLabel = CalculateWidthForLabel(nextLabel, fontSize);
				
				double separationBetweenLabels = Math.Max(nextLabelPosition - currentLabelPosition,
					(widthNextLabel / 2) + (widthCurrLabel / 2));

				totalWidth += separationBetweenLabels;
			}

			totalWidth += CalculateWidthForLabel(_visibleLabels[_visibleLabels.Count - 1], fontSize) / 2;
			return totalWidth;
		}

		private double CalculateFontHeight(double fontSize)
		{
			FontInfo currFontInfo = FontUtil.GetFontWithNewFontSize(Font, fontSize);
			
			return FontUtil.GetCurrentFontHeight(currFontInfo);
		}

		#endregion //Protected Internal Methods
		#region Private Methods

		private double GetSmartAxisSimplifiedAngle(double angle)
		{
			double newAngle =  GeometryUtil.SimplifyAngle(angle);
			
			//angle is still not in 0-180
			if (newAngle > 180)
			{
				// SimplifyAngle can leave values above 180; taking the remainder maps them into
				// 0-180, so 190 becomes 10.
				newAngle = newAngle % 180;
			}

			return newAngle;
		}

		private double CalculatePanelHeightForTextWrapping(double minHeight, double maxHeight, 
			double minFontSize, double maxFontSize)
		{
			// The flag is cleared while searching and restored only on success, so a failed search
			// leaves wrapping disabled for later calls.
			_wrapTextFlag = false;
			double bestFontSize = GetBestFontSizeForWrapping(minFontSize, maxFontSize, maxHeight);

			Size currentBest = _currentBestFontLabelSize;

			if (bestFontSize == -1)
			{
				return -1;
			}

			FontInfo currentFontInfo = this.Font;
			currentFontInfo.FontSize = bestFontSize;

			_wrapTextFlag = true;

			return Math.Max(currentBest.Height +
				this.TopMargin + this.Axis.ActualTickLength + GetTitleHeightBounds(), minHeight);
		}

		private double GetBestFontSizeForWrapping(double minFontSize, double maxFontSize, double maxHeight)
		{
			double availableWidth = GetAvailableCategoryWidth();
			Size largestFittingLabel = new Size(0, 0);
			// Sizes are tried from largest to smallest in steps of 1, so the first fit is the
			// largest fitting font. With min 8 and max 16, at most nine sizes are measured.
			for (double fontSize = maxFontSize; fontSize >= minFontSize; fontSize--)
			{
				double longestWidth = 0;
				
				FontInfo currentFontInfo = FontUtil.GetFontWithNewFontSize(Font, fontSize);

				longestWidth = FontUtil.MeasureStringWidth(LongestNonBreakingLabel, currentFontInfo);
				if (longestWidth > availableWidth)
				{
					continue;
				}

				// The 1000 is overwritten by the map entry that GetTallestLabel writes for this
				// font size just below.
				double tallestHeight = 1000;

				GetTallestLabel(availableWidth, currentFontInfo);

				// The key is the truncated font size, which matches what GetTallestLabel stores; a
				// fractional size like 10.5 reads the entry for 10.
				tallestHeight = this.FontInfoMap[(int)fontSize].TallestLabelHeight;
				if ((tallestHeight + this.TopMargin + this.Axis.ActualTickLength + GetTitleHeightBounds()) <= maxHeight)
				{
					largestFittingLabel.Width = availableWidth;
					largestFittingLabel.Height = tallestHeight;

					// The caller reads this cached size right after the call, so it must be set
					// before returning a fit.
					_currentBestFontLabelSize = largestFittingLabel;

					//cannot be less than min font size or larger than max font size, since we are iterating from max->min
					ActualFontSize = fontSize;

					return fontSize;
				}
			}

			return -1;
		}


		private void CreateLabelMapForTextWrapping(double fontSizeToUse, double labelHeight)
		{
			_labelMap.Clear();

			_labelMap.Add(new List<Rect>());

			double availableCategoryWidth = GetAvailableCategoryWidth();

			double top = ResolveTopMargin() + LabelViewport.Top;

			for (int i = 0; i < _visibleLabels.Count; i++)
			{
				double left = GetLabelPosition(i) - (availableCategoryWidth / 2);

				Rect labelBounds = new Rect(left, top, availableCategoryWidth, labelHeight);

				_labelMap[0].Add(labelBounds);
			}
		}

		private double CalculatePanelHeight(double minHeight, double maxHeight, double availableWidth,
			double minAngle,
			double maxAngle,
			double minFontSize,
			double maxFontSize)
		{
			// A valid user font pins both ends of the font range to that size, clamped into the
			// range.
			if (IsUserFont())
			{
				double fontSize = FontSize;
				if (fontSize < minFontSize)
				{
					fontSize = minFontSize;
				}

				if (fontSize > maxFontSize)
				{
					fontSize = maxFontSize;
				}

				minFontSize = maxFontSize = fontSize;

				ActualFontSize = fontSize;
			}

			if (ShouldUseWrapping(maxHeight))
			{
				double thickness = CalculatePanelHeightForTextWrapping(minHeight,
					maxHeight, minFontSize, maxFontSize);

				if (thickness != -1)
				{
					//special case where if wrapping succeeds, make stagger level 1
					ActualNumberOfStaggerLevels = 1;
					return thickness;
				}
			}

			// Staggering is tried only without rotation; a positive level count gives a height of
			// level count times line height plus the top margin.
			if (!ShouldUseRotation() && DetermineNumberOfStaggerLevels(availableWidth, maxHeight) > 0)
			{
				return CalculateFontHeight(ActualFontSize) * ActualNumberOfStaggerLevels + ResolveTopMargin();
			}

			double longest = CalculateWidthForLabel(LongestLabel, minFontSize);
			double smallestFont = CalculateFontHeight(minFontSize);

			double defaultTitleHeight = GetTitleHeightBounds();

			double calculatedSize = defaultTitleHeight;


			double catWidth = GetAvailableCategoryWidth();
			ActualFontSize = minFontSize;


			if (IsUserAngle())
			{
				// Rotated height is the margins plus one line plus the rotated label rise, capped
				// at maxHeight. For example, a 100-pixel label at 30 degrees adds 50.
				return Math.Min(maxHeight, 
					TopMargin + defaultTitleHeight + this.Axis.ActualTickLength +
					smallestFont + longest *
					Math.Abs(Math.Sin(ActualAngle * (Math.PI / 180))));
			}


			//check if we can even show one label
			if (smallestFont > catWidth)
			{
				return defaultTitleHeight;
			}

			//if tick location is not on label edge, move over so the label center is at the center
			//of the gap between ticks, hence set offset to category width / 2
			CategoryAxisBase catAxis = (CategoryAxisBase)this.Axis;
			double offset = catWidth / 2;

			// In edge mode labels sit on the ticks, so no half-category shift is applied.
			if (catAxis.CategoryMode == AxisMode.Edge)
			{
				offset = 0;
			}


			string firstLabel = _allLabels[0];
			string lastLabel = _allLabels[_allLabels.Count - 1];

			FontInfo minFontSizeInfo = FontUtil.GetFontWithNewFontSize(Font, minFontSize);

			Rect containerRect = HorizontalView.GetSeriesViewerViewContainer();

			//check if halfs of first and last are NOT colliding with the labels
			//if they are then we need to uses rotated labels
			//if not, we need to adjust the panel size so labels are not clipped, and are fully
			//visible since we must render the labels at a 45 angle
			bool zooming = _matchingAxis.LabelPanel.Extent -
				(HorizontalView.MeasureStringWidth(firstLabel, minFontSizeInfo) / Math.Sqrt(2)) + offset < 0 &&
				LabelViewport.Right + (HorizontalView.MeasureStringWidth(lastLabel, minFontSizeInfo) / (Math.Sqrt(2))) - offset >
				containerRect.Width;

			if (!zooming)
			{

				// At 45 degrees, sin(pi/4) is about 0.707, so a 12-high label 100 wide adds about
				// (12 + 100) * 0.707 + 12 * 0.293, roughly 83 pixels.
				calculatedSize = TopMargin + defaultTitleHeight + 
					this.Axis.ActualTickLength
					+ (smallestFont + longest) * Math.Sin(Math.PI / 4)
					+ (smallestFont - smallestFont * Math.Sin(Math.PI / 4));

			}

			else
			{

				calculatedSize = TopMargin + longest + defaultTitleHeight
					 + this.Axis.ActualTickLength;

			}

			//add 1 pixel to guarantee that the bottom part of the labels start at 1 pixel along the bottom of the panel
			//this is for opposite axis just panned and for thickness to grow by a pixel in order to show the labels
			//otherwise, when the chart is zoomed in to a point where no true rotation is applied, but angled rotation
			//for readability, the bottom of the labels get clipped out, and won't re-render unless the correct size
			//is specified at some point.
			//
			//NOTE also, round the final dimension to the ceiling value so we don't make it so that the labels get clipped
			//(a problem if we round down)
			double reservedSpace = 1;
			calculatedSize = Math.Ceiling(calculatedSize + reservedSpace);

			// If the rotated layout is taller than allowed, the panel shrinks to the title height
			// instead of clipping.
			if (calculatedSize > maxHeight)
			{
				return defaultTitleHeight; 
			}

			return calculatedSize;

		}

		private double CalculatePanelHeightWithNoRotation(double availableWidth,
			double minHeight, double maxHeight, double minFontSize, double maxFontSize)
		{
			// The search starts at the midpoint of the range and walks 1 point per step in a
			// single direction until it leaves the range.
			double fontSizeToUse = (minFontSize + maxFontSize) / 2;
			int increment = 0;


			double fontHeight = 0;

			double extent = 0;

			bool userFont = IsUserFont();
			bool state = IsUserStaggerLevels();

			if (userFont)
			{
				fontHeight = CalculateFontHeight(FontSize);
				if (state)
				{
					ActualNumberOfStaggerLevels = NumberOfStaggerLevels;
					extent = (fontHeight * NumberOfStaggerLevels) + TopMargin;
				}
				else
				{

					//user provided the font value
					double totalWidthToUse = CalculateTotalWidthForFont(FontSize);

					for (int i = 1; i <= MaximumStaggerLevels; i++)
					{
						if ((totalWidthToUse / i) <= availableWidth)
						{
							ActualNumberOfStaggerLevels = i;
							extent = (fontHeight * i) + TopMargin;
							break;
						}
					}

				}
			}
			else
			{
				//continue to adjust our font size, earlier boundary checks were done so entering this
				//loop we know we CAN fit at the minimum font size and need the max in some situations
				while (fontSizeToUse >= MinimumFontSize && fontSizeToUse <= MaximumFontSize)
				{
					//calc the total width necessary for every label, min/max with stagger does not account for separation
					//no need to calc more than once, as it is state independent
					double totalWidthToUse = CalculateTotalWidthForFont(fontSizeToUse);

					//get direction of font resizing, if the increment chosen
					//makes the total width fit, we want to start bigger and shrink the font
					//if it wont fit, we want to start smaller, so attempt to snap 
					//up to the largest size we can fit in, and try to make the label sizes larger
					if (increment == 0)
					{
						// The direction is chosen once: grow if the labels fit across the maximum
						// stagger levels, otherwise shrink.
						if ((totalWidthToUse / MaximumStaggerLevels) <= availableWidth)
						{
							increment = 1;
						}
						else
						{
							increment = -1;
						}
					}


					//compute new value of the stagger levels based on the font size change
					//below loop computes the labels totaling width and gets the TOTAL height for ALL labels
					if (state)
					{
						ActualNumberOfStaggerLevels = NumberOfStaggerLevels;
						fontHeight = CalculateFontHeight(fontSizeToUse);
						extent = (fontHeight * NumberOfStaggerLevels) + TopMargin;
					}
					else
					{
						// Only counts up to the current ActualNumberOfStaggerLevels are tried, so
						// the level count can only fall during the walk.
						for (int i = 1; i <= ActualNumberOfStaggerLevels; i++)
						{
							if ((totalWidthToUse / i) <= availableWidth)
							{
								ActualNumberOfStaggerLevels = i;
								fontHeight = CalculateFontHeight(fontSizeToUse);
								extent = (fontHeight * i) + TopMargin;
								break;
							}
						}
					}

					//increase or decrease the font size
					fontSizeToUse += increment;
				}
			}



			//with rotating quality turned off (or genenral poor conditions for computing) we might have extent = 0
			//which does not close the axis at all, (only supports visibility modes that are always show and require ticks be hidden)
			//so attempt to set the extent to the min/max extent, which applies the correct constraints for this situation
			extent = Math.Max(extent, minHeight);
			extent = Math.Min(extent, maxHeight);

			return extent;
		}

		private Size CalculatePanelSize(Size availableSize)
		{
			if (this.Axis == null || this.Axis.ViewportRect.IsEmpty)
			{
				this.ActualExtent = 0;
				return HorizontalView.GetEmptySize();
			}

			double calculatedSize = 0;
			double totalWidth = this.Axis.ViewportRect.Height;

			CalculateCategoryWidth();

			// A category with no width leaves room only for the title.
			if (this.CategoryWidth <= 0)
			{
				double labelIndent = GetTitleHeightBounds();

				this.ActualExtent = labelIndent;
				return new Size(availableSize.Width, labelIndent);
			}

			ResolveUserAngle();

			RecreateAllLabels();
			LongestLabel = ResolveLongestLabel();
			LongestNonBreakingLabel = ResolveLongestNonBreakingLabel();

			double minHeight = 0;
			double maxHeight = availableSize.Height;

			// attempt to get actual pixel values from the min/max extents
			if (IsNotNegative(MinimumExtent))
			{
				if (ExtentType != AxisExtentType.Percent)
				{
					minHeight = MinimumExtent;
				}
				else
				{
					// Percent extents are taken from the axis viewport height. For example, 25
					// percent of 400 gives 100.
					minHeight = (MinimumExtent * totalWidth) / 100;
				}
			}

			if (IsNotNegative(MaximumExtent))
			{
				if (ExtentType != AxisExtentType.Percent)
				{
					maxHeight = MaximumExtent;
				}
				else
				{
					maxHeight = (MaximumExtent * totalWidth) / 100;
				}
			}

			// The maximum height is cached for ShouldUseWrapping and GetBestMinimumInterval, which
			// run later without the arguments.
			_maxPanelHeight = maxHeight;

			//check if the user provided the extent property
			if (IsNotNegative(Extent))
			{
				if (ExtentType == AxisExtentType.Pixel)
				{
					calculatedSize = Extent;
				}
				else
				{
					calculatedSize = totalWidth * Extent / 100;
				}

				//contain value in min/max extent
				if (calculatedSize < minHeight)
				{
					calculatedSize = minHeight;
				}

				if (calculatedSize > maxHeight)
				{
					calculatedSize = maxHeight;
				}

				this.ActualExtent = calculatedSize;

				return new Size(availableSize.Width, calculatedSize);
			}


			//resolve min/max angles
			double minAngle = 0;
			if (IsNumber(MinimumAngle))
			{
				minAngle = MinimumAngle;
			}

			double maxAngle = 180;
			if (IsNumber(MaximumAngle))
			{
				maxAngle = MaximumAngle;
			}

			//resolve min/max font sizes
			double minFontSize = 8;
			if (IsNumber(MinimumFontSize))
			{
				minFontSize = MinimumFontSize;
			}

			double maxFontSize = 16;
			if (IsNumber(MaximumFontSize))
			{
				maxFontSize = MaximumFontSize;
			}



			//check that font config for the axis labels is possible, e.g all conditions for a valid configuration are met
			//try with minimum interval
			GetBestMinimumInterval(availableSize.Width);

			//check small category width and smallest font size configuration that can fit
			double catWidth = GetAvailableCategoryWidth();
			// If no interval works or one line is taller than the slot is wide, only the title
			// space is reserved.
			if (_minAxisInterval <= 0 ||
				(CalculateFontHeight(minFontSize) > catWidth))
			{

				double labelIndent = GetTitleHeightBounds();

				this.ActualExtent = labelIndent;
				return new Size(availableSize.Width, labelIndent);
			}

			// The map must exist before CalculatePanelHeight, since ShouldUseWrapping indexes it.
			CreateFontInfoMap();
			calculatedSize = CalculatePanelHeight(minHeight, maxHeight,
				availableSize.Width, minAngle, maxAngle, minFontSize, maxFontSize);


			this.ActualExtent = calculatedSize;
			return new Size(availableSize.Width, calculatedSize);
		}

		private bool FoundHorizontalCollisions(List<Rect> rects, Rect containerBounds)
		{
			if (rects == null ||
				rects.Count == 0)
			{
				return false;
			}

			// A single label is checked against the container only; execution then falls through
			// to the pair loop, which does nothing for one rect.
			if (rects.Count == 1)
			{
				Rect singleRect = rects[0];
				if (singleRect.Width > containerBounds.Width ||
					singleRect.Bottom > containerBounds.Bottom)
				{
					return true;
				}
			}

			// Neighbouring labels on one row collide if they are closer than ProximityMargin or
			// either one spills past the right or bottom of the container.
			for (int i = 0; i < rects.Count - 1; i++)
			{
				Rect current = rects[i];
				Rect next = rects[i + 1];

				if (current.Right + this.ProximityMargin > next.Left ||
					current.Right > containerBounds.Right || next.Right > containerBounds.Right ||
					current.Bottom > containerBounds.Bottom || next.Bottom > containerBounds.Bottom)
				{
					return true;
				}
			}

			return false;
		}

		private bool FoundAngledCollisions(List<Rect> rects, double angle, Rect containerBounds, double fontSizeToUse)
		{
			if (rects == null ||
				rects.Count <= 1)
			{
				return false;
			}

			for (int i = 0; i < rects.Count - 1; i++)
			{
				Rect current = rects[i];
				Rect next = rects[i + 1];

				// The next label is raised by its horizontal distance times sin(angle) so the test
				// follows the slope of the rotated row.
				double diff = (next.Left - current.Left) * Math.Sin(angle * (Math.PI / 180));

				Rect moddedNext = new Rect(next.Left, next.Top - diff, next.Width, next.Height);

				if (current.IntersectsWith(moddedNext))
				{
					return true;
				}


				Rect rotatedCur = RectUtil.RotateAboutPoint(current, current.X, current.Y + current.Height / 2, angle);
				Rect rotatedNext = RectUtil.RotateAboutPoint(next, next.X, next.Y + next.Height / 2, angle);

				// Only the horizontal reach of the rotated rect is tested; its top is reset to the
				// unrotated top.
				rotatedCur.Y = current.Top;
				rotatedNext.Y = next.Top;

				if (!containerBounds.Contains(rotatedCur))
				{
					return true;
				}

				if (!containerBounds.Contains(rotatedNext))
				{
					return true;
				}

			}

			return false;
		}

		

		private void CreateLabelMap(int staggerLevels, double fontSizeToUse, double fontHeight, bool rotated)
		{
			_labelMap.Clear();

			double top = ResolveTopMargin();

			for (int i = 0; i < staggerLevels; i++)
			{
				_labelMap.Add(new List<Rect>());
			}

			for (int i = 0; i < _visibleLabels.Count; i++)
			{
				string currLabel = _visibleLabels[i];

				double labelWidth = CalculateWidthForLabel(currLabel, fontSizeToUse);

				double left = !rotated ? GetLabelPosition(i) - (labelWidth / 2)
					: GetLabelPosition(i);

				Rect labelBounds = new Rect(left, top, labelWidth, fontHeight);

				// Labels are dealt round-robin over the rows: with 3 levels, labels 0, 3, 6 go to
				// row 0 and labels 1, 4, 7 to row 1. Rows beyond the label count stay empty.
				_labelMap[i % staggerLevels].Add(labelBounds);
			}

			if (!rotated)
			{
				for (int i = 0; i < staggerLevels; i++)
				{
					if (_labelMap[i].Count == 0)
					{
						continue;
					}

					Rect first = _labelMap[i][0];
					Rect last = _labelMap[i][_labelMap[i].Count - 1];


					// The first and last labels of each row are shifted inward so they are not
					// clipped at the panel edges.
					if (first.Left < 0)
					{
						double left = 0 - first.Left;
						first.X += left;
						_labelMap[i][0] = first;
					}

					//verify that the last label is not clipped on the right, so move it
					//back inside the panel bounds
					if (last.Right > _actualPanelBounds.Right)
					{
						double right = last.Right - _actualPanelBounds.Right;
						last.X -= right;
						_labelMap[i][_labelMap[i].Count - 1] = last;
					}
				}
			}
		}

		private int DetermineNumberOfStaggerLevels(double width, double height)
		{
			int numberOfStaggerLevels = -1;

			if (_visibleLabels.Count == 0)
			{
				return 0;
			}


			bool userFont = IsUserFont();


			bool userAngle = ShouldUseRotation();
			bool userStagger = IsUserStaggerLevels();

			double fontSizeToUse = userFont ? ActualFontSize : MinimumFontSize;

			bool success = false;

			double availableCategoryWidth = GetAvailableCategoryWidth();

			FontInfo currFont = FontUtil.GetFontWithNewFontSize(Font, fontSizeToUse);

			// A label wider than two slots at the starting font is taken as too long for
			// staggering, so rotation is used instead.
			if (HorizontalView.MeasureStringWidth(LongestLabel, currFont) > 2 * availableCategoryWidth)
			{
				return -1;
			}


			double totalSize = CalculateTotalWidthForFont(fontSizeToUse);

			double fontHeight = CalculateFontHeight(fontSizeToUse);
			// Levels are capped by how many lines fit in the height. For example, a height of 50
			// with a 16-pixel line gives 3.
			int maxStaggerLevels = (int)Math.Min(MaximumStaggerLevels, height / fontHeight);

			//actualy bounds used in labels, sub margins so we don't allow labels in the top
			//margin, or ticks length offset, or
			Rect actualBoundsNoMargin = new Rect(_actualPanelBounds.Left, _actualPanelBounds.Top,
				_actualPanelBounds.Width, height);

			//check if first condition is met, table says max staggers or short labels,
			//so use this scenario to check both whether or not we have stagger, or rotation
			//should not be used
			if (IsNumber(Angle) && IsHorizontal(Angle) ||
				totalSize / maxStaggerLevels <= width)
			{
				success = true;
			}

			if (!success || userAngle)
			{
				ActualNumberOfStaggerLevels = 0;
				return -1;
			}


			if (userStagger)
			{
				maxStaggerLevels = NumberOfStaggerLevels;
			}

			_labelMap = new List<List<Rect>>();


			if (userFont)
			{

				fontSizeToUse = FontSize;
				fontHeight = CalculateFontHeight(FontSize);

				if (userStagger)
				{
					numberOfStaggerLevels = NumberOfStaggerLevels;
				}
				else
				{
					bool collides = false;

					for (int i = 1; i <= Math.Min(maxStaggerLevels, MaximumStaggerLevels); i++)
					{
						CreateLabelMap(i, fontSizeToUse, fontHeight, false);

						for (int j = 0; j < i; j++)
						{
							collides = FoundHorizontalCollisions(_labelMap[j], actualBoundsNoMargin);

							if (collides)
							{
								break;
							}
						}

						if (!collides)
						{
							numberOfStaggerLevels = i;
							break;
						}
					}
				}
			}
			else
			{
				int increment = userStagger ? NumberOfStaggerLevels : 1;

				//start from the smallest font size and try to adjust from there, so loop will incr the given font size
				while (height >= increment * fontHeight)
				{
					if ((fontSizeToUse > MaximumFontSize) || (increment > MaximumStaggerLevels))
					{
						break;
					}

					CreateLabelMap(increment, fontSizeToUse, fontHeight, false);

					//iterate over our label map and for each stagger level, verify that
					//the labels do not collide eachother
					bool collides = false;
					for (int i = 0; i < increment; i++)
					{
						if (collides)
						{
							break;
						}

						collides = FoundHorizontalCollisions(_labelMap[i], actualBoundsNoMargin);
					}

					//if no collision was found, we are good
					if (!collides)
					{
						numberOfStaggerLevels = increment;

						//hey we found a good condition, so try and increase the font size to make the labels
						//as readable as possible
						fontSizeToUse += 1;
						fontHeight = CalculateFontHeight(fontSizeToUse);
					}
					else
					{
						// With a fixed user level count the count never changes, so a collision
						// has to end the search.
						if (userStagger)
						{
							//since userStagger number of levels exceeds, but our font doesn't fit in this specific
							//case (since we failed), we should break out, so if increment, we go into an infinite loop, since
							//we never check greater values of our stagger level (increment always == userstagger then)
							break;
						}

						//collision was found, and we are not specifying with the a user font OR userStagger, so
						//continue trying to shrink the labels to make them fit
						increment++;
					}
				}

				// The last increment went past the last fitting size, so it steps back one, but
				// not below the minimum.
				fontSizeToUse = Math.Max(fontSizeToUse - 1, MinimumFontSize);
				fontHeight = CalculateFontHeight(fontSizeToUse);
			}

			//set the label bounds only when a number of stagger levels was found,
			//the number of stagger levels is always set below
			if (numberOfStaggerLevels > 0)
			{
				CreateLabelMap(numberOfStaggerLevels, fontSizeToUse, fontHeight, false);

				_labelBounds.Clear();

				for (int i = 0; i < this._visibleLabels.Count; i++)
				{
					// Round-robin placement is flattened back into label order: label i sits in
					// row i % n at position i / n.
					_labelBounds.Add(_labelMap[i % numberOfStaggerLevels][i / numberOfStaggerLevels]);
				}
			}

			ActualFontSize = fontSizeToUse;
			ActualNumberOfStaggerLevels = Math.Max(0, numberOfStaggerLevels);


			return numberOfStaggerLevels;
		}


		/// <summary>
		/// Internal method that HorizontalSmartLabelPanel does not call.
		/// </summary>
		/// <returns></returns>
		protected internal override List<Rect> DetermineLabelBounds()
		{
			return null;
		}

		/// <summary>
		/// Internal method that HorizontalSmartLabelPanel does not call.
		/// </summary>
		/// <returns></returns>
		protected internal override List<Rect> CreateBoundsRectangles()
		{
			return null;
		}

		#endregion //Private Methods
		#region Internal Methods
		
		internal bool ShouldRender()
		{
			if (_visibleLabels == null || _visibleLabels.Count == 0 || _minAxisInterval == -1)
			{
				return false;
			}

			return true;
		}

		internal override Size MeasureLabels(Size availableSize)
		{
			Rect r = this.LabelViewport;
			if (r.IsEmpty || (this.LabelDataContext == null))
			{
				return availableSize;
			}

			GetVisibleLabels();

			if (!_locked)
			{
				Axis.Chart.InvalidatePanels();
			}


			double scale = 1;

			Rect viewport = LabelViewport;
			double viewportWidth = viewport.Width;
			Rect winRect = WindowRect;
			if (null != this.Axis && null != this.Axis.Chart && null != this.Axis.Chart.View)
			{
				Rect containerBounds = HorizontalView.GetSeriesViewerViewContainer();
				
				
				viewportWidth = containerBounds.Width;
				// The scale is capped at 1 so that zooming in widens the virtual panel; for
				// example, a window width of 0.25 makes the panel four times the container.
				scale = Math.Min(1, Axis.Chart.WindowRect.Width);
				winRect = Axis.Chart.WindowRect;
			}

			double width = viewportWidth / scale;

			double height = LabelViewport.Height;

			// The panel shifts left by the window offset times the full width, so visible labels
			// line up with their zoomed positions.
			double left = 0 - winRect.Left * width;
			double top = 0;

			_actualPanelBounds = new Rect(left, top, width, height);

			Size desired = new Size(width, height);

			return desired;
		}




		protected override Size ArrangeOverride(Size finalSize)
		{
			LabelViewport = new Rect(0, 0, FinalBoundsFromLabelArranger.Width, FinalBoundsFromLabelArranger.Height);
			return ArrangeLabels(RectUtil.Size(FinalBoundsFromLabelArranger));
		}

		/// <summary>
		/// Layout only runs while locked; GetDesiredExtent locks the panel after computing the
		/// extent, so an unlocked arrange returns the size untouched and lets the panel measurement
		/// run first.
		/// </summary>
		internal override Size ArrangeLabels(Size finalSize)
		{
			if (!_locked)
			{
				return finalSize;
			}

			double w = finalSize.Width;
			double h = finalSize.Height;

			bool userFont = IsUserFont();
			bool userAngle = IsUserAngle();

			double minFontSize = MinimumFontSize;
			double maxFontSize = MaximumFontSize;


			if (_visibleLabels.Count == 0 || this.Axis == null
				|| w <= 0 || h <= 0)
			{

				HideAllLabels();

				ActualFontSize = 0;

				return finalSize;
			}


			CalculateCategoryWidth();

			double availableCategoryWidth = GetAvailableCategoryWidth();


			ArrangeTitle(finalSize);
			ResolveUserAngle();




			if (ShouldRearrangeLabels())
			{
				//reset flag
				_labelWindowRectChanged = false;
				_labelViewportSizeChanged = false;

				GetBestMinimumInterval(finalSize.Width);
			}


			//short circuit, we have no axis interval that will work short circuit 'cause nothing works
			if (_minAxisInterval == -1)
			{
				HideAllLabels();

				ActualFontSize = 0;

				return finalSize;
			}


			CreateTicks();
			ArrangeTicks(finalSize);

			//By default, the labels will render smart style horizontally, but width of the markers
			//will not be constrained (width of labels will only be constained via the stagger line algo)
			//specify font programmatically to support wrapping constraint that causes other styling to be applied
			if (userFont)
			{
				minFontSize = FontSize;
				maxFontSize = FontSize;
			}

			double fontSizeToUse = minFontSize;
			FontInfo currFont = FontUtil.GetFontWithNewFontSize(Font, fontSizeToUse);

			//get tall label at smallest font size, that we are considering
			double fontHeight = CalculateFontHeight(fontSizeToUse);

			double maxHeight = h - this.TopMargin - this.Axis.ActualTickLength - GetTitleHeightBounds();

			//label temp is kind of a hack to utilize existing interfaces that support figuring out the label height/width, 
			//wich if not using radians is not possible without extracting the methods within the view
			//(which we probably should, but di it later since this is a stopgap)
			string labelTemp = GetTallestLabel(availableCategoryWidth, currFont);

			if (ShouldUseWrapping(maxHeight))
			{
				DisplayType = SmartAxisLabelDisplayType.Wrap;

				//by default, font is set as at the start of the arrange labels call to the min font size, so just call
				//GetBestFont
				fontSizeToUse = GetBestFontSizeForWrapping(minFontSize, maxFontSize, h);

				Size tallestWrappedDimension = _currentBestFontLabelSize;

				CreateLabelMapForTextWrapping(fontSizeToUse, tallestWrappedDimension.Height);

				_labelBounds.Clear();
				for (int i = 0; i < _visibleLabels.Count; i++)
				{
					_labelBounds.Add(_labelMap[0][i]);
				}

				ActualFontSize = fontSizeToUse;
				ActualAngle = 0;
				ActualNumberOfStaggerLevels = 1;

				HorizontalView.ArrangeTextBlocksForWrapping(_labelBounds, tallestWrappedDimension, availableCategoryWidth);


				return finalSize;
			}
			
			//when pan begins there will start to be more mapped bounds and part of the
			//axis label will be clipped. instead of attempting to determine a new optimal stagger
			//level we should not do that but instead just pan (shift the labels)
			int staggerToUse;
			// While panning the previous level count and font are reused, so labels only shift
			// instead of re-laying out.
			if (_isPanning)
			{
				staggerToUse = ActualNumberOfStaggerLevels;
				if (staggerToUse > 0)
				{
					CreateLabelMap(staggerToUse, ActualFontSize, CalculateFontHeight(ActualFontSize), false);

					_labelBounds.Clear();
					for (int i = 0; i < this._visibleLabels.Count; i++)
					{
						_labelBounds.Add(_labelMap[i % staggerToUse][i / staggerToUse]);
					}
				}
			}
			else
			{
				staggerToUse = DetermineNumberOfStaggerLevels(w, maxHeight);
			}

			//order of execution: try and satisfy userstaggerlevels if specified,  or font if specified and is valid,
			//or anything to get a fond that fits, or try angle if specified or not, and try again to get the font to fit,
			//or anything to make the font bigger and fit in as many stagger levels as it can, or finally: pick an angle that fits
			//as many labels as it can, fail if at maximum angle with minimum font, we can't show some labels fully
			
			//if stagger worked, done
			if (staggerToUse > 0)
			{
				DisplayType = SmartAxisLabelDisplayType.Stagger;

				fontHeight = CalculateFontHeight(ActualFontSize);

				HorizontalView.ArrangeTextblocskWithoutRotation(_labelBounds, fontHeight);
			}
			//attempt to fit with angles, user could have specified angle but it didnt need to be used (if labels could always fit stepping at 1 font size increments)
			//or we need to determine the optimal angle
			else if (userAngle)
			{


				double angleToUse = ActualAngle;

				DisplayType = SmartAxisLabelDisplayType.Rotate;

				double stableFont = fontSizeToUse;
				Rect actualBoundsNoMargin = new Rect(_actualPanelBounds.Left, _actualPanelBounds.Top,
				_actualPanelBounds.Width, finalSize.Height);

				//step through and find the font that actual results in collisions, inch the font in 1 pixel 
				//increments until we hit the point it fails, then use the last font that worked
				for (; fontSizeToUse <= MaximumFontSize && !userFont; fontSizeToUse++)
				{
					_labelMap.Clear();
					fontHeight = CalculateFontHeight(fontSizeToUse);

					//create a label map with all labels in one array as one rotated
					//line, no stagger levels
					CreateLabelMap(1, fontSizeToUse, fontHeight, true);

					bool collides = FoundAngledCollisions(_labelMap[0], angleToUse,
						actualBoundsNoMargin, fontSizeToUse);

					//collision, so we cant increase the font size any further
					if (collides)
					{
						break;
					}

					//save as our most stable font size found
					stableFont = fontSizeToUse;
				}

				fontHeight = CalculateFontHeight(stableFont);

				ActualFontSize = stableFont;
				ActualAngle = angleToUse;

				FontInfo currentFont = FontUtil.GetFontWithNewFontSize(Font, stableFont);

				HorizontalView.ArrangeTextblocksWithRotation(currentFont, fontHeight, maxHeight);

			}



			else
			{
				DisplayType = SmartAxisLabelDisplayType.Rotate;

				//to get optimally rotated axis labels, we designate all possible combinations that we can rotate our labels
				//and make them look good, so test each label at a 45 degree angle, if the labels dont collide, we can leave it at 45 degrees.
				//if we step from font size 8 to 16, and 45 degrees angle, and the labels still dont look good, we try increasing from 45 to 135
				//and repeat the same test.
				//finally, if neither of those work, we can try 90 degrees for specified font size where nothing else worked,
				//which means the labels will be perpendicular to the axis line


				//default values for calcualted parts of this algorithm
				double minAngle = 45;
				if (IsNumber(MinimumAngle))
				{
					minAngle = MinimumAngle;
				}

				double maxAngle = 135; // 45 + 90;
				if (IsNumber(MaximumAngle))
				{
					maxAngle = MaximumAngle;
				}


				List<int> anglePool = new List<int>();


				// Angles are tried in the order 45, 135, then 90, limited to those inside the min
				// and max range.
				if (minAngle <= 45)
				{
					anglePool.Add(45);
				}

				if (maxAngle >= 135)
				{
					anglePool.Add(135);
				}

				if (minAngle <= 90 && maxAngle >= 90)
				{
					anglePool.Add(90);
				}

				if (anglePool.Count == 0)
				{
					HideAllLabels();

					ActualFontSize = 0;
					return finalSize;
				}

				//track the index of the angle pool we are testing right now
				int angleIndex = 0;

				//trace the angle to use, which is the pool item at the current index
				double angleToUse = anglePool[angleIndex];
				// If the very first test fails, the last angle in the pool is the fallback.
				double stableAngle = anglePool[anglePool.Count - 1]; //meant to start at the last in case we never pass the intial check

				double stableFont = fontSizeToUse;
				Rect actualBoundsNoMargin = new Rect(_actualPanelBounds.Left, _actualPanelBounds.Top,
				_actualPanelBounds.Width, finalSize.Height);

				//keep track of whether or not we actually collided, so we can 
				//cover the case where the idea fails at the first font size, but is statisfactary
				//for another, which would mean collision flag would still be true, since it would
				//need to start cycling with new angles and that fails, so we need it always set
				//resulting from the loop of tests.
				bool collides = false;

				// Each success raises the font by 1 and restarts from the first angle; a collision
				// tries the next angle at the same font.
				while (fontSizeToUse <= MaximumFontSize)
				{
					_labelMap.Clear();
					fontHeight = CalculateFontHeight(fontSizeToUse);

					//create a label map with all labels in one array as one rotated
					//line, no stagger levels
					CreateLabelMap(1, fontSizeToUse, fontHeight, true);

					collides = FoundAngledCollisions(_labelMap[0], angleToUse,
						actualBoundsNoMargin, fontSizeToUse);

					//collides with current angle, so advance angle index
					if (collides)
					{
						angleIndex++;

						//see if we've popped off the end of the angle pool
						if (angleIndex >= anglePool.Count)
						{
							break;
						}

						angleToUse = anglePool[angleIndex];

						continue;
					}

					//no collision, leave things well enough alone and make note
					//of this font size and angle
					stableAngle = angleToUse;

					stableFont = fontSizeToUse;

					//test for user font being set, done here since if user sets a font, we can still 
					//work with the angle, then break if user font set, or keep checking and incrementing
					//the font size if not user font set
					if (userFont)
					{
						break;
					}

					fontSizeToUse++;

					//Restart on angle pool
					angleIndex = 0;
					angleToUse = anglePool[angleIndex];
				}

				//corner case where the initial test fails completely, so everything fails, in the above loop
				//collides == true, so if font size hasnt changed, we've checked everything, so we are done and
				//everything is hidden
				if (collides && fontSizeToUse == minFontSize)
				{
					HideAllLabels();

					ActualFontSize = 0;
					return finalSize;
				}

				//STORE mutated values so we can re-layout the axis

				ActualFontSize = stableFont;
				ActualAngle = stableAngle;

				FontInfo currentFont = FontUtil.GetFontWithNewFontSize(Font, stableFont);

				HorizontalView.ArrangeTextblocksWithRotation(currentFont, fontHeight, maxHeight);

				//finalSize.Width remains untouched, so it does not get changed
			}

			return finalSize;
		}

		#endregion //Internal Methods
	}
}
