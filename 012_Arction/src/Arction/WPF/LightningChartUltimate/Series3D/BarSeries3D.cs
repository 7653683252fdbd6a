/*
 * Stores the values of a 3D bar series and turns them into bar meshes, title markers and value
 * labels, positioned by the owning view's bar grouping mode and by this series' shape. It also
 * finds the bar under the mouse. Values live in a growable array guarded by a lock. AddValues and
 * Clear change that array and copy it and its count into dependency properties, while each
 * property callback stores the new setting in its backing field and calls XOB, which sets SD and
 * clears m_bMinMaxCalculated. EPB then rebuilds the MNB draw-item list from the values and clears
 * SD when done. FPB searches that list for the nearest bar hit by a pick ray and records its index
 * in NNB, which GetBarInfoOnMouseLocation reads back.
 */
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting.Series3D
{
    /// <summary>
    /// 3D Bar series.
    /// </summary>
    [System.ComponentModel.Description("3D Bar series.")]
    [System.Serializable]
    public partial class BarSeries3D : Arction.Wpf.Charting.Series3D.SeriesBase3D
    {
        /// <summary>
        /// Initial value element count.
        /// </summary>
        protected const int ciValueInitialCount = 0;

        /// <summary>
        /// Delegate to format value as a custom string.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Event arguments. List component with X, Y and Z values as well as list of strings to set value labels for each level of indexing.</param>
        [System.ComponentModel.Description("Delegate to format value as a custom string.")]
        public delegate void SupplyCustomValueStringHandler(object sender, SeriesBase3D.SeriesValueEventArguments args);
        /// <summary>
        /// Event to format value as a custom string.
        /// </summary>
        [System.ComponentModel.Description("Event to format value as a custom string.")]
        public event SupplyCustomValueStringHandler SupplyCustomValueString;

        /// <summary>
        /// Draw items rebuilt from scratch by EPB on each pass: bar meshes, title markers and value
        /// labels, each tagged with a BarDrawItemType3D. FPB walks the same list to pick bars. The
        /// list is not serialized, so OnDeserialized recreates it.
        /// </summary>
        [System.NonSerialized]
        internal System.Collections.Generic.List<A.IC> MNB;

        /// <summary>
        /// Backing array for the values. It can be longer than the stored count, because AddValues
        /// grows it to half again the needed size, so only the first m_iPointsInArray slots hold
        /// values.
        /// </summary>
        internal BarSeriesValue3D[] m_aValues;
        /// <summary>
        /// Number of used slots in m_aValues. EPB, SaveToCSV, GPB, HPB and SetSubNodeOwners stop at
        /// this count rather than at the array length.
        /// </summary>
        internal int m_iPointsInArray;
        internal Arction.Wpf.Charting.Titles.ValueTitle3DBar m_valueLabelStyle;
        internal Arction.Wpf.Charting.Titles.SeriesTitle3DBar m_title;
        internal double m_dBaseLevel;
        internal BarShape3D m_shape;
        /// <summary>
        /// Shared mesh for ellipsoid bars. EPB builds it once per pass and every ellipsoid draw
        /// item refers to it; EPB and Dispose reset it to null.
        /// </summary>
        [System.NonSerialized]
        internal A.DJ ZFB;
        /// <summary>
        /// EPB uses this as the series' lane number in the Manhattan grouping: the lane centre is
        /// offset from EL's minimum by PNB whole lane depths.
        /// </summary>
        [System.NonSerialized]
        internal int PNB;
        /// <summary>
        /// Running sum of the absolute Y values added through AddValues. Clear and XOB set it back
        /// to zero.
        /// </summary>
        [System.NonSerialized]
        internal double QNB;
        [System.NonSerialized]
        internal double RNB;
        [System.NonSerialized]
        internal double SNB;
        /// <summary>
        /// Index of the bar found by the latest FPB pick, or -1 when nothing was picked. The
        /// override of FPB writes it through the out parameter of the five-argument overload.
        /// </summary>
        [System.NonSerialized]
        internal int NNB = -1;
        /// <summary>
        /// Backing fields for BarWidth, BarDepth, CornerPercentage and DetailLevel. Their initial
        /// values match the dependency property defaults, so fields and properties agree before any
        /// property callback has run.
        /// </summary>
        internal double m_dBarWidth = 2;
        private double m_dBarDepth = 2;
        private double m_dCornerPercentage = 25;
        private int m_iDetailLevel = 60;
        /// <summary>
        /// Guards m_aValues, m_iPointsInArray and QNB while AddValues or Clear change them
        /// together.
        /// </summary>
        [System.NonSerialized]
        private object m_valuesLock = new object();

        /// <summary>
        /// Converts value to string and returns results depending on current label value setting.
        /// </summary>
        /// <param name="o">Sender.</param>
        /// <param name="args">Event arguments.</param>
        protected void ValueToString(object o, Arction.Wpf.Charting.Series3D.SeriesBase3D.SeriesValueEventArguments args)
        {
            // A subscribed handler takes over formatting completely and is expected to fill
            // ValueAsString. With no subscriber, the plain ToString of the value is used.
            if (SupplyCustomValueString != null) SupplyCustomValueString(this, args);
            else args.ValueAsString = args.Value.ToString();
        }

        /// <summary>
        /// Reports the title's color as the color of this series.
        /// </summary>
        internal override System.Drawing.Color WOB()
        {
            return m_title.m_color;
        }

        /// <summary>
        /// The finalizer runs the same Dispose as an explicit call: the shared ellipsoid mesh
        /// reference is dropped, then the base disposes.
        /// </summary>
        ~BarSeries3D()
        {
            Dispose();
        }

        /// <summary>
        /// Constructs dependency property values.
        /// </summary>
        protected override void Construct()
        {
            // The base runs first. The draw-item list is then created, so it exists before any
            // rebuild, and the default label style and title are built and published through their
            // dependency properties.
            base.Construct();
            MNB = new System.Collections.Generic.List<A.IC>();
            InitializeValueLabelStyle();
            InitializeTitle();
        }

        /// <summary>
        /// Builds the default value-label style: hidden, unrotated, 10 pt generic sans serif in
        /// black, an outer border of width 2, a solid light gray fill and no text shadow. The raw
        /// fields are set first and then copied into the style's dependency properties, so the
        /// fields and properties start out equal.
        /// </summary>
        private void InitializeValueLabelStyle()
        {
            m_valueLabelStyle = new Arction.Wpf.Charting.Titles.ValueTitle3DBar(this);
            m_valueLabelStyle.m_shadow.SetSubNodeOwners(m_title);
            m_valueLabelStyle.m_bVisible = false;
            m_valueLabelStyle.m_strTitleText = global::A.DK.B(1654);
            m_valueLabelStyle.m_dAngle = 0;
            m_valueLabelStyle.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Regular);
            m_valueLabelStyle.m_color = System.Drawing.Color.Black;
            m_valueLabelStyle.m_border.m_style = BorderType.Outer;
            m_valueLabelStyle.m_border.m_fWidth = 2;
            m_valueLabelStyle.m_fill.m_enumStyle = Arction.Wpf.Charting.RectFillStyle.ColorOnly;
            m_valueLabelStyle.m_fill.m_enumGradientFillType = GradientFill.Radial;
            m_valueLabelStyle.m_fill.m_color = System.Drawing.Color.LightGray;
            m_valueLabelStyle.m_fill.m_colorGradient = System.Drawing.Color.DarkGray;
            m_valueLabelStyle.m_shadow.m_style = Arction.Wpf.Charting.TextShadowStyle.Off;
            m_valueLabelStyle.m_font.SetSubNodeOwners(m_valueLabelStyle);

            // Copies the raw fields into the dependency properties. The color goes through
            // ConversionRoutines.A because the field holds a System.Drawing color.
            m_valueLabelStyle.SetCurrentValue(Arction.Wpf.Charting.Titles.TitleBase.VisibleProperty, m_valueLabelStyle.m_bVisible);
            m_valueLabelStyle.SetCurrentValue(Arction.Wpf.Charting.Titles.TitleBase.TextProperty, m_valueLabelStyle.m_strTitleText);
            m_valueLabelStyle.SetCurrentValue(Arction.Wpf.Charting.Titles.TitleBase.AngleProperty, m_valueLabelStyle.m_dAngle);
            m_valueLabelStyle.SetCurrentValue(Arction.Wpf.Charting.Titles.TitleBase.FontProperty, m_valueLabelStyle.m_font);
            m_valueLabelStyle.SetCurrentValue(Arction.Wpf.Charting.Titles.TitleBase.ColorProperty, Arction.Wpf.Charting.ConversionRoutines.A(m_valueLabelStyle.m_color));

            // Publishing through ValueLabelSettingsProperty fires ValueLabelSettingsChanged, which
            // returns at once because m_valueLabelStyle already holds this object.
            SetCurrentValue(ValueLabelSettingsProperty, m_valueLabelStyle);
        }

        /// <summary>
        /// Builds the default title: hidden, unrotated, 12 pt generic sans serif in red. It has a
        /// black shadow at alpha 200, offset one unit on X and one on Y, which stays off until its
        /// style is changed.
        /// </summary>
        private void InitializeTitle()
        {
            m_title = new Arction.Wpf.Charting.Titles.SeriesTitle3DBar(this);
            m_title.m_bVisible = false;
            m_title.m_dAngle = 0;
            m_title.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 12, System.Drawing.FontStyle.Regular);
            m_title.m_color = System.Drawing.Color.Red;
            m_title.m_shadow.m_color = System.Drawing.Color.FromArgb(200, System.Drawing.Color.Black);
            m_title.m_shadow.m_offset.m_iX = 1;
            m_title.m_shadow.m_offset.m_iY = 1;
            m_title.m_shadow.m_style = Arction.Wpf.Charting.TextShadowStyle.Off;
            m_title.m_strTitleText = global::A.DK.B(25467);
            m_title.m_font.SetSubNodeOwners(m_title);

            m_title.SetCurrentValue(Arction.Wpf.Charting.Titles.TitleBase.VisibleProperty, m_title.m_bVisible);
            m_title.SetCurrentValue(Arction.Wpf.Charting.Titles.TitleBase.AngleProperty, m_title.m_dAngle);
            m_title.SetCurrentValue(Arction.Wpf.Charting.Titles.TitleBase.FontProperty, m_title.m_font);
            m_title.SetCurrentValue(Arction.Wpf.Charting.Titles.TitleBase.ColorProperty, Arction.Wpf.Charting.ConversionRoutines.A(m_title.m_color));
            // The shadow offset is a nested node, so its X and Y are copied into that node's own
            // dependency properties.
            m_title.m_shadow.m_offset.SetCurrentValue(PointIntXY.XProperty, m_title.m_shadow.m_offset.m_iX);
            m_title.m_shadow.m_offset.SetCurrentValue(PointIntXY.YProperty, m_title.m_shadow.m_offset.m_iY);
            m_title.SetCurrentValue(Arction.Wpf.Charting.Titles.TitleBase.TextProperty, m_title.m_strTitleText);

            // As with the label style, TitleChanged finds the same object already in m_title and
            // stops.
            SetCurrentValue(TitleProperty, m_title);
        }

        /// <summary>
        /// Called from ValueLabelSettingsChanged. A non-null style is adopted and given this series
        /// as its owner. A null style is replaced by a freshly built default, whose publication
        /// re-enters the callback and ends at its reference check.
        /// </summary>
        private void SetValueLabelStyle(Arction.Wpf.Charting.Titles.ValueTitle3DBar valueLabelStyle)
        {
            m_valueLabelStyle = valueLabelStyle;
            if (m_valueLabelStyle != null) m_valueLabelStyle.SetSubNodeOwners(this);
            else InitializeValueLabelStyle();
        }

        /// <summary>
        /// Same as SetValueLabelStyle for the title: a non-null title is given this series as
        /// owner, and a null one is replaced by a new default, which re-enters TitleChanged once
        /// and stops there.
        /// </summary>
        private void SetTitle(Arction.Wpf.Charting.Titles.SeriesTitle3DBar title)
        {
            m_title = title;
            if (m_title != null) m_title.SetSubNodeOwners(this);
            else InitializeTitle();
        }

        /// <summary>
        /// Adds values to Values array.
        /// </summary>
        /// <param name="values">Array of BarSeriesValue3D structures to add.</param>
        /// <param name="invalidateChart">Flag stating whether user wants to force redraw the chart.</param>
        /// <returns>New value count.</returns>                
        public int AddValues(BarSeriesValue3D[] values, bool invalidateChart)
        {
            // All array work happens under the lock. The dependency property updates and the
            // optional redraw run after the lock is released. An early return inside the block
            // releases the lock as well.
            lock (m_valuesLock)
            {
                int aiCount = values.Length;
                // Each incoming value is pointed back at this series before it is stored. This
                // changes the elements of the caller's array in place.
                for (int i = 0; i < aiCount; i++) values[i].I = this;

                // The series is marked for rebuild and its min/max flag is cleared before any
                // storage path is taken, so even the out-of-memory return leaves these flags set.
                SD = true;
                m_bMinMaxCalculated = false;

                // First add: the array is sized exactly to the input and holds no spare capacity.
                // The count becomes the input length.
                if (m_aValues == null)
                {
                    m_aValues = new BarSeriesValue3D[values.Length];
                    System.Array.Copy(values, 0, m_aValues, 0, values.Length);
                    m_iPointsInArray = values.Length;
                }
                //must increase values and copy source values to new array
                else if ((m_iPointsInArray + values.Length) > (m_aValues.Length))
                {
                    //alloc wider array. this is somewhat more time consuming operation
                    int aiNewNumCurrentValues = 3 * (m_iPointsInArray + values.Length) / 2;

                    // Capacity grows to 1.5 times the needed count, using integer division. With
                    // 10 stored and 4 added, 3 * 14 / 2 gives 21 slots, leaving 7 free for later
                    // adds, which then take the in-place path without reallocating.
                    BarSeriesValue3D[] aValues = null;
                    try { aValues = new BarSeriesValue3D[aiNewNumCurrentValues]; } //mult 1.5
                    catch (System.OutOfMemoryException)
                    {
                        // A single retry follows a forced collection. If that also fails, the
                        // error is reported through B when B is set, and the old count is returned
                        // with none of the new values stored.
                        System.GC.Collect();
                        try { aValues = new BarSeriesValue3D[aiNewNumCurrentValues]; } //mult 1.5
                        catch (System.OutOfMemoryException e)
                        {
                            if (B != null) B.ZYC(ErrorType.MemoryAllocationError, this, global::A.DK.B(12343), e.StackTrace, false);
                            return m_iPointsInArray;
                        }
                    }

                    //copy current values
                    System.Array.Copy(m_aValues, aValues, m_iPointsInArray);

                    //copy new values
                    for (int i = m_iPointsInArray; i < (m_iPointsInArray + aiCount); i++)
                        aValues[i] = values[i - m_iPointsInArray];

                    //update pointers
                    m_aValues = aValues;
                    // The new array replaces the old one only after both copies, so a failed
                    // allocation leaves the stored values and the count as they were.
                    m_iPointsInArray += aiCount;
                }
                else
                {
                    // There is enough spare capacity, so the new values go into the free slots
                    // after the stored ones and the array is kept.
                    for (int i = m_iPointsInArray; i < (m_iPointsInArray + aiCount); i++)
                        m_aValues[i] = values[i - m_iPointsInArray];

                    m_iPointsInArray += aiCount;
                }

                // Adds each new value's magnitude to QNB: Y values of -3 and 5 add 8.
                foreach (BarSeriesValue3D value in values)
                {
                    QNB += System.Math.Abs(value.Y);
                }
            }

            // The count is saved and restored around the Values update. If ValuesChanged gets past
            // its reference check, it sets the count to the full array length, which here would
            // include the spare slots.
            int aiValueCount = m_iPointsInArray;
            SetCurrentValue(ValuesProperty, m_aValues);
            m_iPointsInArray = aiValueCount;
            // ValueCount reports the stored count, never the capacity. After a failed allocation
            // the method returned earlier, so neither property is touched.
            SetCurrentValue(ValueCountProperty, m_iPointsInArray);

            //indicate property change
            if (invalidateChart)
                ChildPropertyChanged(this, this, 0u, "");

            return m_iPointsInArray;
        }

        /// <summary>
        /// Adds a value to Values array.
        /// </summary>
        /// <param name="xValue">X Value.</param>
        /// <param name="yValue">Y Value.</param>
        /// <param name="zValue">Z Value.</param>
        /// <param name="text">Value text.</param>
        /// <param name="invalidateChart">Flag stating whether user wants to force redraw the chart.</param>
        /// <returns>New value count.</returns>        
        public int AddValue(double xValue, double yValue, double zValue, string text, bool invalidateChart)
        {
            // Wraps one value in a one-element array, so a single add uses the same growth,
            // locking and notification as AddValues.
            BarSeriesValue3D[] aSV = new BarSeriesValue3D[1];
            aSV[0] = new BarSeriesValue3D(xValue, yValue, zValue, text);
            return AddValues(aSV, invalidateChart);
        }

        /// <summary>
        /// Gets value X.
        /// </summary>
        /// <param name="valueIndex">Value index.</param>        
        public double GetXValue(int valueIndex)
        {
            // With no array, or an index outside the array's length, the method returns 0 instead
            // of throwing.
            if (m_aValues == null || valueIndex < 0 || valueIndex >= m_aValues.Length)
                return 0;

            return m_aValues[valueIndex].X;
        }

        /// <summary>
        /// Gets value Y.
        /// </summary>
        /// <param name="valueIndex">Value index.</param>        
        public double GetYValue(int valueIndex)
        {
            // Same guard and fallback of 0 as GetXValue.
            if (m_aValues == null || valueIndex < 0 || valueIndex >= m_aValues.Length)
                return 0;

            return m_aValues[valueIndex].Y;
        }

        /// <summary>
        /// Gets value Z.
        /// </summary>
        /// <param name="valueIndex">Value index.</param>        
        public double GetZValue(int valueIndex)
        {
            // Same guard and fallback of 0 as GetXValue.
            if (m_aValues == null || valueIndex < 0 || valueIndex >= m_aValues.Length)
                return 0;

            return m_aValues[valueIndex].Z;
        }

        /// <summary>
        /// Gets value Text.
        /// </summary>
        public string GetText(int valueIndex)
        {
            // Same guard, but the fallback is an empty string.
            if (m_aValues == null || valueIndex < 0 || valueIndex >= m_aValues.Length)
                return "";

            return m_aValues[valueIndex].Text;
        }

        /// <summary>
        /// Processes given mouse input data.
        /// </summary>
        /// <param name="e">Mouse event data.</param>
        /// <param name="eventType">Type of mouse input.</param>
        /// <param name="pickRay">Ray from user mouse position to 3D space.</param>
        /// <param name="snapper">Snapping data.</param>
        internal override bool LOB(System.Windows.Input.MouseEventArgs e, MouseEventType eventType, SharpDX.Ray pickRay, A.HI snapper)
        {
            // Bar series adds no handling of its own: mouse input goes straight to the base.
            return base.LOB(e, eventType, pickRay, snapper);
        }

        /// <summary>
        /// Gets bar pick information on last mouse location. This actually returns the
        /// bar picked on last mouse event.
        /// </summary>
        /// <param name="barValueIndex">Bar value index.</param>
        /// <param name="xValue">Selected xValue.</param>
        /// <param name="yValue">Selected yValue.</param>
        /// <param name="zValue">Selected zValue.</param>
        /// <returns>True if data on latest mouse location exist.</returns>
        public bool GetBarInfoOnMouseLocation(out int barValueIndex, out double xValue, out double yValue, out double zValue)
        {
            // NNB stays -1 until a pick hits a bar. In that case every coordinate output is 0, the
            // index is -1 and the result is false.
            if (NNB < 0)
            {
                barValueIndex = -1;
                xValue = 0.0;
                yValue = 0.0;
                zValue = 0.0;
                return false;
            }
            // Returns the stored coordinates of the picked value, not the shifted positions that
            // EPB computed for grouping or stacking.
            barValueIndex = NNB;
            xValue = m_aValues[NNB].X;
            yValue = m_aValues[NNB].Y;
            zValue = m_aValues[NNB].Z;
            return true;
        }

        /// <summary>
        /// Determines whether this series have been interacted by the mouse.
        /// </summary>
        /// <param name="screenX">X coordinate on screen.</param>
        /// <param name="screenY">Y coordinate on screen.</param>
        /// <param name="pickRay">Mouse pick ray.</param>
        /// <param name="distance">Distance on pick ray where picked object exist.</param>
        /// <returns>True if picked.</returns>
        internal override bool FPB(int screenX, int screenY, SharpDX.Ray pickRay, out float distance)
        {
            // The override records the picked index in NNB as a side effect, so
            // GetBarInfoOnMouseLocation reports the latest pick.
            return this.FPB(screenX, screenY, pickRay, out distance, out this.NNB);
        }

        internal bool FPB(int screenX, int screenY, SharpDX.Ray pickRay, out float distance, out int valueIndex)
        {
            // Outputs start at -1 so that a disabled or missed pick reports no index and no
            // distance. With mouse interaction off, the list is not even searched.
            valueIndex = -1; distance = -1f; if (!m_bMouseInteraction) return false;
            float nearestDistance = float.MaxValue;
            float itemDistance = 0;
            int nearestIndex = -1;
            SharpDX.Vector3 intersection;
            // Every draw item's box is tested against the ray, but only Bar items can become the
            // result. Title and value markers are never picked, even when they are closer.
            foreach (A.IC drawItem in MNB)
            {
                if (pickRay.Intersects(ref drawItem.I, out intersection))
                {
                    // Distance runs from the ray's origin to the hit point, so the bar nearest the
                    // start of the ray wins when several boxes are crossed.
                    itemDistance = SharpDX.Vector3.Distance(pickRay.Position, intersection);
                    if (itemDistance < nearestDistance)
                    {
                        if (drawItem.O == BarDrawItemType3D.Bar)
                        {
                            nearestDistance = itemDistance;
                            nearestIndex = drawItem.M;
                        }
                    }
                }
            }
            // nearestDistance keeps float.MaxValue only when no bar was hit, so it marks the miss
            // case.
            if (nearestDistance < float.MaxValue)
            {
                distance = nearestDistance;
                valueIndex = nearestIndex;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds MNB from scratch. Series-level titles are added first; then each stored value
        /// gets a bar item, an optional per-value title and an optional value label. Positions
        /// depend on the owning view's grouping mode and meshes on this series' shape.
        /// </summary>
        internal void EPB()
        {
            //free local resources
            ZFB = null;

            // The list is cleared before the visibility check, so a hidden or empty series leaves
            // no draw items and FPB finds nothing to pick.
            MNB.Clear();

            if (!m_bVisible || m_aValues == null) return;


            Arction.Wpf.Charting.Views.View3D.View3D aoOwner = A;
            // SBC runs when any of AJ, ZI or EL is missing, because every position below reads
            // from all three.
            if (AJ == null || ZI == null || EL == null) SBC();

            // Only feeds the size of the shared ellipsoid mesh.
            float barRelativeHeight = 1.0f;

            //ellipsoid bars share a sphere mesh
            if (m_shape == BarShape3D.Ellipsoid)
            {
                // The ellipsoid mesh is made once, with half of barRelativeHeight and half the
                // detail level for both of its counts (60 gives 30 and 30). Every ellipsoid bar
                // reuses it and scales it through its own matrices.
                ZFB = global::A.XF.SB(barRelativeHeight / 2, m_iDetailLevel / 2, m_iDetailLevel / 2, SharpDX.Vector3.Zero, System.Drawing.Color.White);
            }

            //calc steps for x-axis
            double xAxisViewDimensionReal = (AJ.m_dMaximum - AJ.m_dMinimum);

            // Starts from the series' own width and depth. GroupedIndexedFitWidth later replaces
            // the width with a computed one.
            float lfBarWidth = (float)m_dBarWidth;
            float lfBarDepth = (float)m_dBarDepth;

            // Depth lanes split EL's range evenly among the visible bar series: a range of 0 to 90
            // with 3 visible series gives lanes 30 deep.
            double dVisibleCount = aoOwner.m_barViewOptions.m_iBarSeriesVisibleCount;
            double dMaxValueCount = aoOwner.m_barViewOptions.m_iBarSeriesMaxValueCount;
            double dTotalDepth = (EL.m_dMaximum - EL.m_dMinimum) / dVisibleCount;

            // AJ's range divided by the view's X dimension, so a width in view units times this
            // ratio gives axis units. An axis spanning 100 over a dimension of 200 gives 0.5, and
            // a bar 2 units wide then covers 1 axis unit.
            double pixelsPerWindowAxisValue = xAxisViewDimensionReal / aoOwner.m_dimensions.m_fX;

            // Spacing between bars of neighbouring series, in view units. The grouped modes
            // convert it to axis units with the ratio above.
            double barSpacingPixels = aoOwner.m_barViewOptions.m_dBarSpacing;

            //for indexes grouping
            double indexGroupingFitGroupDistanceWindowCoordX = 0;
            double barWidthWindowCoordX = 0;
            double barTotalWidthWindowCoordX = 0;
            double indexSpanLeftEdgeMarginWindowCoordX = 0;
            double indexSpanRightEdgeMarginWindowCoordX = 0;

            // Only Manhattan and the stacked modes get a single series title here. The grouped
            // modes add one title per value inside the loop below.
            if (m_title.m_bVisible)
            {
                switch (aoOwner.m_barViewOptions.m_enumViewGrouping)
                {
                    case BarViewGrouping3D.Manhattan:
                        A.IC manhattanTitle = new A.IC(this, BarDrawItemType3D.Title);
                        // The Manhattan title sits at AJ's maximum, at the base level, in the
                        // centre of this series' lane. With lanes 30 deep from 0 and a PNB of 1,
                        // the centre is 15 + 30 = 45.
                        SharpDX.Vector3 manhattanPoint = aoOwner.KRB(AJ.m_dMaximum, m_dBaseLevel, (EL.m_dMinimum + dTotalDepth / 2.0 + PNB * dTotalDepth), this);
                        var markerPosition = new SharpDX.Vector3((float)(manhattanPoint.X + m_title.m_worldOffset.X), (float)(manhattanPoint.Y + m_title.m_worldOffset.Y), (float)(manhattanPoint.Z + m_title.m_worldOffset.Z));
                        manhattanTitle.I.Minimum = markerPosition;
                        manhattanTitle.I.Maximum = markerPosition;
                        manhattanTitle.B = m_title;
                        MNB.Add(manhattanTitle);
                        break;

                    case BarViewGrouping3D.StackedIndexed:
                    case BarViewGrouping3D.StackedByXValue:
                        // Stacked titles are placed from the first value, so an empty series gets
                        // none.
                        if (m_iPointsInArray == 0) break;
                        A.IC stackedTitle = new A.IC(this, BarDrawItemType3D.Title);
                        // Placed at AJ's minimum and EL's minimum, halfway up the first bar: the
                        // base level, plus its StackLevel, plus half its Y.
                        SharpDX.Vector3 stackedPoint = aoOwner.KRB(AJ.m_dMinimum, m_dBaseLevel + m_aValues[0].StackLevel + m_aValues[0].Y / 2.0, (EL.m_dMinimum), this);
                        var stackedPosition = new SharpDX.Vector3((float)(stackedPoint.X + m_title.m_worldOffset.X), (float)(stackedPoint.Y + m_title.m_worldOffset.Y), (float)(stackedPoint.Z + m_title.m_worldOffset.Z));
                        stackedTitle.I.Minimum = stackedPosition;
                        stackedTitle.I.Maximum = stackedPosition;
                        stackedTitle.B = m_title;
                        MNB.Add(stackedTitle);
                        break;

                    case BarViewGrouping3D.StackedStretchedToSum:
                        if (m_iPointsInArray == 0) break;
                        A.IC stretchedTitle = new A.IC(this, BarDrawItemType3D.Title);
                        // Same halfway-up-the-first-bar placement, but stack level and height are
                        // rescaled by m_dStackSum over the first value's H.F. With StackLevel 20,
                        // Y 30, stack sum 100 and H.F 200, the level is base + 10 + 7.5.
                        double stretchedLevel = m_dBaseLevel + m_aValues[0].StackLevel * aoOwner.m_barViewOptions.m_dStackSum / m_aValues[0].H.F;
                        stretchedLevel += m_aValues[0].Y * aoOwner.m_barViewOptions.m_dStackSum / m_aValues[0].H.F / 2.0;
                        SharpDX.Vector3 stretchedPoint = aoOwner.KRB(AJ.m_dMinimum, stretchedLevel, (EL.m_dMinimum), this);
                        SharpDX.Vector3 stretchedPosition = new SharpDX.Vector3((float)(stretchedPoint.X + m_title.m_worldOffset.X), (float)(stretchedPoint.Y + m_title.m_worldOffset.Y), (float)(stretchedPoint.Z + m_title.m_worldOffset.Z));
                        stretchedTitle.I.Minimum = stretchedPosition;
                        stretchedTitle.I.Maximum = stretchedPosition;
                        stretchedTitle.B = m_title;
                        MNB.Add(stretchedTitle);
                        break;
                }
            }

            for (int i = 0; i < m_iPointsInArray; i++)
            {
                double xValue = m_aValues[i].X;
                double yValue = m_aValues[i].Y;
                double zValue = m_aValues[i].Z;
                // Bars start from 0, or from 1 on a logarithmic primary Y axis because 0 has no
                // logarithm. The Manhattan and grouped modes then replace this with BaseLevel,
                // while the stacked modes add to it.
                double baseLevel = 0;

                if (aoOwner.m_YAxisPrimary3D.m_scaleType == ScaleType.Logarithmic)
                {
                    baseLevel = 1.0;
                }

                switch (aoOwner.m_barViewOptions.m_enumViewGrouping)
                {
                    case BarViewGrouping3D.Manhattan:
                        // Manhattan ignores the value's own Z and puts every bar of this series in
                        // the centre of its lane, the same spot the series title uses.
                        zValue = (EL.m_dMinimum + dTotalDepth / 2.0 + PNB * dTotalDepth);
                        baseLevel = m_dBaseLevel;
                        break;

                    case BarViewGrouping3D.GroupedIndexed:
                        double barWidthPixelsTotal = m_dBarWidth + ((0 < dVisibleCount) ? barSpacingPixels : 0);
                        barTotalWidthWindowCoordX = barWidthPixelsTotal * pixelsPerWindowAxisValue;

                        // The X dimension left after the total width of all bar series is shared
                        // among dMaxValueCount - 1 gaps between index groups.
                        indexGroupingFitGroupDistanceWindowCoordX = (aoOwner.m_dimensions.m_fX - aoOwner.m_barViewOptions.m_dBarSeriesTotalWidth) / (dMaxValueCount - 1);

                        double indexSpanWidthPixels = m_aValues[i].H.H + (dVisibleCount - 1) * barSpacingPixels
                            + ((0 < dVisibleCount) ? indexGroupingFitGroupDistanceWindowCoordX : 0);

                        // The group of this value starts at fraction H.A / dMaxValueCount of the X
                        // dimension: with H.A of 2, 10 groups and a dimension of 200, the group
                        // starts 40 units in.
                        double indexSpanSizeRealX = (aoOwner.m_dimensions.m_fX * (m_aValues[i].H.A)) / dMaxValueCount;

                        indexSpanRightEdgeMarginWindowCoordX = indexSpanWidthPixels * pixelsPerWindowAxisValue;

                        // Inside its group the bar is offset by half a group gap, half its own
                        // width, its C offset and A spacing steps. The sum is converted to axis
                        // units and added, with the group start, to AJ's minimum.
                        double windowCoordPerSpan = (indexGroupingFitGroupDistanceWindowCoordX / 2.0 + m_dBarWidth / 2.0
                            + m_aValues[i].C + m_aValues[i].A * barSpacingPixels) * pixelsPerWindowAxisValue;

                        xValue = AJ.m_dMinimum + windowCoordPerSpan + indexSpanSizeRealX * pixelsPerWindowAxisValue;

                        // Bars in this mode keep the series' own width and rise from BaseLevel.
                        lfBarWidth = (float)m_dBarWidth; //barWidthPixels
                        baseLevel = m_dBaseLevel;

                        // Each value gets its own title at its bar's X, at ZI's minimum and EL's
                        // minimum, shifted by the title's world offset.
                        if (m_title.m_bVisible)
                        {
                            A.IC indexedTitle = new A.IC(this, BarDrawItemType3D.Title, i);
                            SharpDX.Vector3 indexedPoint = aoOwner.KRB(xValue, (ZI.m_dMinimum), (EL.m_dMinimum), this);
                            var indexedPosition = new SharpDX.Vector3((float)(indexedPoint.X + m_title.m_worldOffset.X), (float)(indexedPoint.Y + m_title.m_worldOffset.Y), (float)(indexedPoint.Z + m_title.m_worldOffset.Z));
                            indexedTitle.I.Minimum = indexedPosition;
                            indexedTitle.I.Maximum = indexedPosition;
                            indexedTitle.B = m_title;
                            MNB.Add(indexedTitle);
                        }
                        break;

                    case BarViewGrouping3D.GroupedIndexedFitWidth:
                        // GroupedIndexedFitWidth takes the group gap and side margins from the
                        // view options, then picks the bar width that makes all groups exactly
                        // fill the X dimension.
                        indexGroupingFitGroupDistanceWindowCoordX = aoOwner.m_barViewOptions.m_dIndexGroupingFitGroupDistance;
                        double sideMarginPixels = aoOwner.m_barViewOptions.m_dIndexGroupingFitGroupSideMargins;
                        // Example: a dimension of 200, margins of 10, 5 groups with gaps of 5, 8
                        // bar gaps with spacing 1 and 12 bars give (200 - 20 - 20 - 8) / 12, about
                        // 12.67 units per bar.
                        double barWidthPixels = (aoOwner.m_dimensions.m_fX - 2.0 * sideMarginPixels - (dMaxValueCount - 1) * indexGroupingFitGroupDistanceWindowCoordX
                            - aoOwner.m_barViewOptions.m_dBarSeriesTotalBarGapCount * barSpacingPixels) / aoOwner.m_barViewOptions.m_dBarSeriesTotalBarCount;
                        barWidthWindowCoordX = barWidthPixels * pixelsPerWindowAxisValue;
                        barTotalWidthWindowCoordX = barWidthWindowCoordX + ((0 < dVisibleCount) ? barSpacingPixels * pixelsPerWindowAxisValue : 0);
                        indexSpanLeftEdgeMarginWindowCoordX = sideMarginPixels * pixelsPerWindowAxisValue;
                        // Stride from one group's start to the next, in axis units: the bars of
                        // all visible series plus their spacing gaps plus one group gap.
                        indexSpanRightEdgeMarginWindowCoordX = dVisibleCount * barWidthWindowCoordX + ((dVisibleCount - 1) * barSpacingPixels
                            + indexGroupingFitGroupDistanceWindowCoordX) * pixelsPerWindowAxisValue;

                        windowCoordPerSpan = indexSpanLeftEdgeMarginWindowCoordX + (barWidthWindowCoordX / 2.0);

                        // The value's index i serves as its group number, so the n-th value of
                        // each series lands in group n. A adds whole bar-plus-spacing steps inside
                        // the group, and the half bar width centres the bar on its slot.
                        xValue = AJ.m_dMinimum + windowCoordPerSpan + i * indexSpanRightEdgeMarginWindowCoordX + barTotalWidthWindowCoordX * m_aValues[i].A;

                        // The computed width overrides BarWidth for this bar's mesh and pick box.
                        lfBarWidth = (float)barWidthPixels;
                        baseLevel = m_dBaseLevel;

                        if (m_title.m_bVisible)
                        {
                            A.IC fitTitle = new A.IC(this, BarDrawItemType3D.Title, i);
                            SharpDX.Vector3 fitPoint = aoOwner.KRB(xValue, (ZI.m_dMinimum), (EL.m_dMinimum), this);
                            var fitPosition = new SharpDX.Vector3((float)(fitPoint.X + m_title.m_worldOffset.X), (float)(fitPoint.Y + m_title.m_worldOffset.Y), (float)(fitPoint.Z + m_title.m_worldOffset.Z));
                            fitTitle.I.Minimum = fitPosition;
                            fitTitle.I.Maximum = fitPosition;
                            fitTitle.B = m_title;
                            MNB.Add(fitTitle);
                        }
                        break;

                    case BarViewGrouping3D.GroupedByXValue:
                        // GroupedByXValue centres the group of visible series on the value's own
                        // X. The group is H.H plus one spacing per gap between the visible series.
                        double barTotalWidth = m_aValues[i].H.H + (dVisibleCount - 1) * barSpacingPixels;
                        // This series is shifted from the group's left edge by its C offset, A
                        // spacing steps and half its width. With H.H 6, 3 visible series and
                        // spacing 1 the group is 8 wide, and C 2, A 1 and width 2 give -4 + 2 + 1
                        // + 1 = 0, so the bar stays at its X.
                        double barSeriesWidth = -barTotalWidth / 2.0 + m_aValues[i].C + (m_aValues[i].A * barSpacingPixels) + m_dBarWidth / 2.0;
                        xValue += barSeriesWidth * pixelsPerWindowAxisValue;

                        lfBarWidth = (float)m_dBarWidth;
                        baseLevel = m_dBaseLevel;

                        if (m_title.m_bVisible)
                        {
                            A.IC xValueTitle = new A.IC(this, BarDrawItemType3D.Title, i);
                            SharpDX.Vector3 xValuePoint = aoOwner.KRB(xValue, (ZI.m_dMinimum), (EL.m_dMinimum), this);
                            var xValuePosition = new SharpDX.Vector3((float)(xValuePoint.X + m_title.m_worldOffset.X), (float)(xValuePoint.Y + m_title.m_worldOffset.Y), (float)(xValuePoint.Z + m_title.m_worldOffset.Z));
                            xValueTitle.I.Minimum = xValuePosition;
                            xValueTitle.I.Maximum = xValuePosition;
                            xValueTitle.B = m_title;
                            MNB.Add(xValueTitle);
                        }
                        break;

                    case BarViewGrouping3D.StackedIndexed:
                    case BarViewGrouping3D.StackedByXValue:
                        // Stacked modes keep the value's height and lift its base by its
                        // StackLevel, on top of the 0 or 1 set above.
                        baseLevel += m_aValues[i].StackLevel;
                        break;

                    case BarViewGrouping3D.StackedStretchedToSum:
                        // StretchedToSum scales both base and height by m_dStackSum over H.F, so a
                        // stack totalling H.F reaches m_dStackSum. Y of 50 with H.F 200 and a
                        // stack sum of 100 is drawn 25 high.
                        baseLevel += m_aValues[i].StackLevel * aoOwner.m_barViewOptions.m_dStackSum / m_aValues[i].H.F;
                        yValue = m_aValues[i].Y * aoOwner.m_barViewOptions.m_dStackSum / m_aValues[i].H.F;
                        break;
                }

                // Each value gets a Bar item tagged with its index. FPB returns that index when
                // the bar is picked.
                A.IC dsp = new A.IC(this, BarDrawItemType3D.Bar, i);

                // Meshes are built at the origin, with a height measured in view units. The item's
                // translation matrix later moves them into place.
                switch (m_shape)
                {
                    case BarShape3D.Simple:
                        dsp.G = CreateSimpleBar(yValue, baseLevel, lfBarWidth, lfBarDepth);
                        break;

                    case BarShape3D.Cone:
                        dsp.G = CreateConeBar(yValue, baseLevel, lfBarWidth, lfBarDepth, m_iDetailLevel, false);
                        break;

                    case BarShape3D.ReversedCone:
                        dsp.G = CreateConeBar(yValue, baseLevel, lfBarWidth, lfBarDepth, m_iDetailLevel, true);
                        break;

                    case BarShape3D.Cylinder:
                        dsp.G = CreateCylinderBar(yValue, baseLevel, lfBarWidth, lfBarDepth, m_iDetailLevel);
                        break;

                    case BarShape3D.Beveled:
                        dsp.G = CreateBeveledBar(yValue, baseLevel, lfBarWidth, lfBarDepth);
                        break;

                    case BarShape3D.Pyramid:
                        dsp.G = CreatePyramidBar(yValue, baseLevel, lfBarWidth, lfBarDepth, false);
                        break;

                    case BarShape3D.ReversedPyramid:
                        dsp.G = CreatePyramidBar(yValue, baseLevel, lfBarWidth, lfBarDepth, true);
                        break;

                    case BarShape3D.RoundedCylinder:
                        dsp.G = CreateRoundedCylinderBar(yValue, baseLevel, lfBarWidth, lfBarDepth, m_iDetailLevel, (m_iDetailLevel / 4));
                        break;

                    // Ellipsoids do not get a mesh of their own: they reuse ZFB, centred at the
                    // midpoint between the two ZI positions of base and top.
                    case BarShape3D.Ellipsoid:                        
                        double barYValueScreenTop = ZI.XTB(baseLevel, aoOwner.m_dimensions.m_fY); 
                        double barYValueScreenBottom = ZI.XTB(yValue + baseLevel, aoOwner.m_dimensions.m_fY); 
                        // top + (bottom / 2 - top / 2) is the midpoint of the two positions: 40
                        // and 100 give 70.
                        float middleYPoint = (float)(barYValueScreenTop + (barYValueScreenBottom / 2.0 - barYValueScreenTop / 2.0));
                        float lfX = AJ.XTB(xValue, aoOwner.m_dimensions.m_fX);
                        float lfZ = EL.XTB(zValue, aoOwner.m_dimensions.m_fZ);
                        SharpDX.Vector3 transPoint = new SharpDX.Vector3(lfX, middleYPoint, lfZ);

                        // The pick box spans from the base to the top of the bar and is widened by
                        // half the width and half the depth on each side.
                        dsp.I.Minimum = (aoOwner.KRB(xValue, (baseLevel), zValue, this) - new SharpDX.Vector3(lfBarWidth / 2, 0, lfBarDepth / 2));
                        dsp.I.Maximum = (aoOwner.KRB(xValue, (yValue + baseLevel), zValue, this) + new SharpDX.Vector3(lfBarWidth / 2, 0, lfBarDepth / 2));

                        dsp.H = ZFB;                        
                        float fScaleY = (float)System.Math.Abs(barYValueScreenTop - barYValueScreenBottom);
                        // Scale comes first, then translation. The shared mesh is stretched to the
                        // bar's width, screen height and depth before it is moved to the bar's
                        // centre.
                        dsp.F = SharpDX.Matrix.Scaling(lfBarWidth, fScaleY, lfBarDepth);
                        dsp.C = dsp.F * SharpDX.Matrix.Translation(transPoint);
                        break;
                }

                // Every other shape's mesh already has its full size, so F stays the identity and
                // C only moves the mesh to the bar's centre. The pick box is built as for the
                // ellipsoid.
                if (m_shape != BarShape3D.Ellipsoid)
                {
                    dsp.I.Minimum = (aoOwner.KRB(xValue, (baseLevel), zValue, this) - new SharpDX.Vector3(lfBarWidth / 2, 0, lfBarDepth / 2));
                    dsp.I.Maximum = (aoOwner.KRB(xValue, (yValue + baseLevel), zValue, this) + new SharpDX.Vector3(lfBarWidth / 2, 0, lfBarDepth / 2));

                    // Transform from view3d screen to 3d space in origo (better for transformation)
                    double barYValueScreenTop = ZI.XTB(baseLevel, aoOwner.m_dimensions.m_fY); 
                    // Y positions use the same ZI.XTB mapping against the view's Y dimension that
                    // the mesh builders used for the height, so the centre and the mesh height
                    // agree.
                    double barYValueScreenBottom = ZI.XTB(yValue + baseLevel, aoOwner.m_dimensions.m_fY); 
                    float middleYPoint = (float)(barYValueScreenTop + (barYValueScreenBottom / 2.0 - barYValueScreenTop / 2.0));
                    float lfX = AJ.XTB(xValue, aoOwner.m_dimensions.m_fX);
                    float lfZ = EL.XTB(zValue, aoOwner.m_dimensions.m_fZ);
                    SharpDX.Vector3 transPoint = new SharpDX.Vector3(lfX, middleYPoint, lfZ);
                    dsp.C = SharpDX.Matrix.Translation(transPoint);
                    dsp.F = SharpDX.Matrix.Identity;
                }
                MNB.Add(dsp);

                //insert stuff into drawitem list
                if (m_valueLabelStyle.m_bVisible)
                {
                    // Value labels sit at the bar's top (base plus height), shifted by the style's
                    // world offset. J records whether a text shadow style other than Off is set.
                    A.IC valueItem = new A.IC(this, BarDrawItemType3D.Value, i);
                    SharpDX.Vector3 valuePoint = aoOwner.KRB(xValue, (yValue + baseLevel), zValue, this);
                    var valueLabelPosition = new SharpDX.Vector3((float)(valuePoint.X + m_valueLabelStyle.m_worldOffset.X), (float)(valuePoint.Y + m_valueLabelStyle.m_worldOffset.Y), (float)(valuePoint.Z + m_valueLabelStyle.m_worldOffset.Z));
                    valueItem.I.Minimum = valueLabelPosition;
                    valueItem.I.Maximum = valueLabelPosition;
                    valueItem.J = !(m_valueLabelStyle.m_shadow.m_style == Arction.Wpf.Charting.TextShadowStyle.Off);

                    //soft reset value position rectangle
                    m_valueLabelStyle.GC = System.Drawing.RectangleF.Empty;
                    // The label text comes from the stored Y. In StackedStretchedToSum it
                    // therefore shows the original value, not the rescaled bar height.
                    SeriesBase3D.SeriesValueEventArguments valueArgs = new SeriesValueEventArguments(m_aValues[i].Y, this);
                    ValueToString(this, valueArgs);
                    valueItem.A = valueArgs.ValueAsString;
                    MNB.Add(valueItem);
                }
            }

            // SD is set by data and property changes and cleared only after a full rebuild. The
            // early return for a hidden or empty series leaves it set.
            SD = false;
        }

        /// <summary>
        /// Height is the distance between the ZI.XTB positions of base and top, taken as an
        /// absolute value so that bars below their base still get a positive height. The box uses
        /// the given width and depth.
        /// </summary>
        private A.DJ CreateSimpleBar(double yValue, double yBase, float barWidth, float lfBarDepth)
        {
            Arction.Wpf.Charting.Views.View3D.View3D aoOwner = A;
            double barYValueScreenBottom = ZI.XTB(yBase, aoOwner.m_dimensions.m_fY);
            double barYValueScreenTop = ZI.XTB(yValue + yBase, aoOwner.m_dimensions.m_fY);
            float lfActualHeight = (float)System.Math.Abs(barYValueScreenTop - barYValueScreenBottom);
            return global::A.XF.V(barWidth, lfActualHeight, lfBarDepth, new SharpDX.Vector3(0, 0, 0), ConversionRoutines.B(m_material.DiffuseColor));
        }

        /// <summary>
        /// The corner size is CornerPercentage of the bar width: 25 percent of a width of 2 gives
        /// 0.5. Height is found as for the simple bar.
        /// </summary>
        private A.DJ CreateBeveledBar(double yValue, double yBase, float barWidth, float lfBarDepth)
        {
            float cornerSizePercent = (float)m_dCornerPercentage * barWidth / 100;
            Arction.Wpf.Charting.Views.View3D.View3D aoOwner = A;
            double barYValueScreenBottom = ZI.XTB(yBase, aoOwner.m_dimensions.m_fY);
            double barYValueScreenTop = ZI.XTB(yValue + yBase, aoOwner.m_dimensions.m_fY);
            float lfActualHeight = (float)System.Math.Abs(barYValueScreenTop - barYValueScreenBottom);
            return global::A.XF.DB(barWidth, lfActualHeight, lfBarDepth, cornerSizePercent, new SharpDX.Vector3(0, 0, 0), ConversionRoutines.B(m_material.DiffuseColor));
        }

        /// <summary>
        /// The mesh is built from half the width and the detail level, so its round cross-section
        /// is sized by the width.
        /// </summary>
        private A.DJ CreateCylinderBar(double yValue, double yBase, float barWidth, float lfBarDepth, int iDetailLevel)
        {
            Arction.Wpf.Charting.Views.View3D.View3D aoOwner = A;
            double barYValueScreenBottom = ZI.XTB(yBase, aoOwner.m_dimensions.m_fY);
            double barYValueScreenTop = ZI.XTB(yValue + yBase, aoOwner.m_dimensions.m_fY);
            float lfActualHeight = (float)System.Math.Abs(barYValueScreenTop - barYValueScreenBottom);
            return global::A.XF.BB(barWidth / 2, lfActualHeight, iDetailLevel, new SharpDX.Vector3(0, 0, 0), ConversionRoutines.B(m_material.DiffuseColor));
        }

        /// <summary>
        /// Same sizing as the cylinder, with bReversed passed through for the ReversedCone shape.
        /// </summary>
        private A.DJ CreateConeBar(double yValue, double yBase, float barWidth, float lfBarDepth, int iDetailLevel, bool bReversed)
        {
            Arction.Wpf.Charting.Views.View3D.View3D aoOwner = A;
            double barYValueScreenBottom = ZI.XTB(yBase, aoOwner.m_dimensions.m_fY);
            double barYValueScreenTop = ZI.XTB(yValue + yBase, aoOwner.m_dimensions.m_fY);
            float lfActualHeight = (float)System.Math.Abs(barYValueScreenTop - barYValueScreenBottom);
            return global::A.XF.CB(barWidth / 2, lfActualHeight, iDetailLevel, new SharpDX.Vector3(0, 0, 0), ConversionRoutines.B(m_material.DiffuseColor), bReversed);
        }

        /// <summary>
        /// Takes the corner size (a percentage of the full width) and a second detail level, which
        /// EPB sets to a quarter of DetailLevel: 60 gives 15.
        /// </summary>
        private A.DJ CreateRoundedCylinderBar(double yValue, double yBase, float barWidth, float lfBarDepth, int iDetailLevel, int pDetailLevel)
        {
            Arction.Wpf.Charting.Views.View3D.View3D aoOwner = A;
            float cornerSizePercent = (float)m_dCornerPercentage * barWidth / 100;
            double barYValueScreenBottom = ZI.XTB(yBase, aoOwner.m_dimensions.m_fY);
            double barYValueScreenTop = ZI.XTB(yValue + yBase, aoOwner.m_dimensions.m_fY);
            float lfActualHeight = (float)System.Math.Abs(barYValueScreenTop - barYValueScreenBottom);
            return global::A.XF.AB(barWidth / 2, lfActualHeight, cornerSizePercent, iDetailLevel, pDetailLevel, new SharpDX.Vector3(0, 0, 0), ConversionRoutines.B(m_material.DiffuseColor));
        }

        /// <summary>
        /// Pyramids use the width, the depth and the screen height. bReversed is chosen by the
        /// Pyramid or ReversedPyramid shape.
        /// </summary>
        private A.DJ CreatePyramidBar(double yValue, double yBase, float barWidth, float lfBarDepth, bool bReversed)
        {
            Arction.Wpf.Charting.Views.View3D.View3D aoOwner = A;
            double barYValueScreenBottom = ZI.XTB(yBase, aoOwner.m_dimensions.m_fY);
            double barYValueScreenTop = ZI.XTB(yValue + yBase, aoOwner.m_dimensions.m_fY);
            float lfActualHeight = (float)System.Math.Abs(barYValueScreenTop - barYValueScreenBottom);
            return global::A.XF.EB(barWidth, lfActualHeight, lfBarDepth, new SharpDX.Vector3(0, 0, 0), ConversionRoutines.B(m_material.DiffuseColor), bReversed);
        }

        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // MNB is not serialized, so it is recreated before the base restores anything else.
            // SetSubNodeOwners then points the stored values and the material back at this series.
            if (MNB == null) MNB = new System.Collections.Generic.List<A.IC>();
            base.OnDeserialized(context);
            SetSubNodeOwners(this);
        }

        /// <summary>
        /// Clears all values.
        /// </summary>        
        public override void Clear()
        {
            // The array, count and QNB are dropped together under the lock, and both dependency
            // properties are set to match. Unlike AddValues, Clear always calls
            // ChildPropertyChanged afterwards.
            lock (m_valuesLock)
            {
                SD = true;
                m_aValues = null;
                m_iPointsInArray = 0;
                QNB = 0;
                m_bMinMaxCalculated = false;
                SetCurrentValue(ValuesProperty, m_aValues);
                SetCurrentValue(ValueCountProperty, m_iPointsInArray);
            }

            ChildPropertyChanged(this, this, 0u, "");
        }

        /// <summary>
        /// Sets SD, zeroes QNB and clears m_bMinMaxCalculated. Every property callback and
        /// ChildPropertyChanged call this after a change.
        /// </summary>
        internal override void XOB()
        {
            SD = true;
            QNB = 0;
            m_bMinMaxCalculated = false;
        }

        /// <summary>
        /// Extends the base version by also clearing CH.
        /// </summary>
        internal override void YOB()
        {
            base.YOB();
            CH = null;
        }

        /// <summary>
        /// Disposes all resources taken by this object.
        /// </summary>
        public override void Dispose()
        {
            ZFB = null;
            base.Dispose();
        }

        /// <summary>
        /// Reports the stored count, not the array's capacity.
        /// </summary>
        internal override int GPB()
        {
            return m_iPointsInArray;
        }

        /// <summary>
        /// Indexes at or past the stored count, or a missing array, give a point with all three
        /// coordinates at double.MinValue instead of a value.
        /// </summary>
        internal override PointDouble3D HPB(int index)
        {
            if (m_aValues != null && index < m_iPointsInArray)
            {
                BarSeriesValue3D aoSV = m_aValues[index];
                return new PointDouble3D(aoSV.X, aoSV.Y, aoSV.Z);
            }
            else return new PointDouble3D(double.MinValue, double.MinValue, double.MinValue);
        }

        /// <summary>
        /// Handles child series property changed event.
        /// </summary>
        /// <param name="relayer">Relayer object.</param>
        /// <param name="source">Source object.</param>
        /// <param name="flags">Event flags.</param>
        /// <param name="param">Source/relayer specific parameter.</param>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // XOB and YOB run before the change is forwarded. The change is forwarded with this
            // series as the relayer, whatever relayer was passed in.
            XOB();
            YOB();
            base.ChildPropertyChanged(this, source, flags, param);
        }

        /// <summary>
        /// Sets new subnode owner.
        /// </summary>
        /// <param name="ownerNode">Owner view3d node.</param>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bChange = base.SetSubNodeOwners(ownerNode);

            // OnDeserialized calls this, so restored values point back at this series.
            if (m_aValues != null)
            {
                int aoCount = m_iPointsInArray;
                // Covers only the stored values, not the spare capacity slots, which hold no value.
                for (int i = 0; i < aoCount; i++)
                    m_aValues[i].I = this;
            }

            // The results are combined with OR, so a change at any level makes the whole call
            // report true.
            bChange |= m_material.SetSubNodeOwners(this);

            return bChange;
        }

        /// <summary>
        /// Loads series values from csv data file.
        /// </summary>
        /// <param name="fileName">String containing csv data to be loaded.</param>
        /// <param name="separator">CSV separation option.</param>        
        public override bool LoadFromCSV(string fileName, Arction.Wpf.Charting.SeparatorCSV separator)
        {
            // A missing file returns false before anything is read, and the current values stay
            // untouched.
            if (!System.IO.File.Exists(fileName)) return false;
            bool bSuccess = true;

            System.Collections.Generic.List<BarSeriesValue3D> values = new System.Collections.Generic.List<BarSeriesValue3D>();

            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(fileName))
                {
                    char cColumnSeparator;
                    char cDecimalSeparator;

                    //get separate char
                    ChartTools.M(separator, out cColumnSeparator, out cDecimalSeparator);
                    // The first line is read and dropped as a header; parsing starts with the
                    // second line.
                    string s = sr.ReadLine();
                    s = sr.ReadLine();
                    while (s != null)
                    {
                        //tokenize string
                        string[] c = s.Split(cColumnSeparator);

                        // Each line must split into exactly four columns. The first line that does
                        // not, including an empty line or a text containing the column separator,
                        // stops the load with failure.
                        if (c.Length != 4)
                        {
                            bSuccess = false;
                            break;
                        }
                        BarSeriesValue3D value = new BarSeriesValue3D();
                        // X, Y and Z are parsed with TVB, and the fourth column is kept as raw
                        // text.
                        value.X = TVB(c[0]);
                        value.Y = TVB(c[1]);
                        value.Z = TVB(c[2]);
                        value.Text = c[3];
                        values.Add(value);

                        s = sr.ReadLine();
                    }
                }
            }
            catch
            {
                // Any exception while opening, reading or parsing also counts as failure.
                bSuccess = false;
            }
            // Values are replaced only on success, through the dependency property, so
            // ValuesChanged sets the count to the list's length. A failed load keeps the old
            // values.
            if (bSuccess)
            {
                Values = values.ToArray();
            }

            return bSuccess;
        }

        /// <summary>
        /// Saves series values to csv data file.
        /// </summary>
        /// <param name="fileName">String where to save csv data.</param>
        /// <param name="separator">CSV separation option.</param>        
        public override bool SaveToCSV(string fileName, Arction.Wpf.Charting.SeparatorCSV separator)
        {
            // Any existing file is deleted first and a new one is created. File system exceptions
            // are not caught here and reach the caller.
            if (System.IO.File.Exists(fileName)) System.IO.File.Delete(fileName);

            bool bSuccess = false;

            using (System.IO.StreamWriter sr = System.IO.File.CreateText(fileName))
            {
                // With no values the file is left empty, without a header, and the method still
                // returns true.
                if (m_aValues != null)
                {
                    BarSeriesValue3D value;
                    char cColumnSeparator;
                    char cDecimalSeparator;

                    //get separate char
                    ChartTools.M(separator, out cColumnSeparator, out cDecimalSeparator);

                    //write head line
                    sr.WriteLine(global::A.DK.B(1376) + cColumnSeparator
                        + global::A.DK.B(1379) + cColumnSeparator
                        + global::A.DK.B(32624) + cColumnSeparator
                        + global::A.DK.B(1084));

                    //go through all points and format it to text line
                    int iCount = m_iPointsInArray;
                    // Only the stored count is written, never the spare capacity. Numbers go
                    // through ChartTools.O with the decimal separator chosen for this separator
                    // option.
                    for (int i = 0; i < iCount; i++)
                    {
                        value = m_aValues[i];
                        string s = global::A.DK.B(5620) + cColumnSeparator + global::A.DK.B(5627) + cColumnSeparator + global::A.DK.B(5634) + cColumnSeparator + global::A.DK.B(5641);
                        string s2 = string.Format(s, ChartTools.O(value.X, cDecimalSeparator), ChartTools.O(value.Y, cDecimalSeparator), ChartTools.O(value.Z, cDecimalSeparator), value.Text);
                        sr.WriteLine(s2);
                    }
                }
                bSuccess = true;
            }
            return bSuccess;
        }

        /// <summary>
        /// Returns string representing this object.
        /// </summary>        
        public override string ToString()
        {
            // Returns an empty string rather than a type name.
            return "";
        }
        #region DependencyProperties

        /// <summary>
        /// Gets or sets values array. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets values array. This is a dependency property.")]
        public BarSeriesValue3D[] Values
        {
            get
            {
                // After AddValues this is the same array as m_aValues, so its Length can exceed
                // ValueCount.
                return (BarSeriesValue3D[])GetValue(ValuesProperty);
            }
            set
            {
                SetValue(ValuesProperty, value);
            }
        }

        /// <summary>
        /// Dependency property definition for <see cref="P:BarSeries3D.Values"/> property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ValuesProperty = System.Windows.DependencyProperty.Register(global::A.DK.B(13598), typeof(BarSeriesValue3D[]), typeof(Arction.Wpf.Charting.Series3D.BarSeries3D), new System.Windows.PropertyMetadata(null, ValuesChanged));

        internal static void ValuesChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BarSeries3D barSeries = (BarSeries3D)d;
            BarSeriesValue3D[] newValue = (BarSeriesValue3D[])e.NewValue;
            // AddValues publishes the array it already holds, so the callback stops here and its
            // count stays put. An assigned array with a new identity becomes the backing array,
            // and its whole length counts as values.
            if (barSeries.m_aValues == newValue) return;
            barSeries.m_aValues = newValue;
            if (barSeries.m_aValues != null) barSeries.m_iPointsInArray = barSeries.m_aValues.Length;
            else barSeries.m_iPointsInArray = 0;
            // Keeps ValueCount in step with the new array, then calls XOB and FQB(0u) as for any
            // setting change.
            barSeries.SetCurrentValue(ValueCountProperty, barSeries.m_iPointsInArray);
            barSeries.XOB();
            barSeries.FQB(0u);
        }

        /// <summary>
        /// Gets value count stored in the Values array. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets value count stored in the Values array. This is a dependency property.")]
        public int ValueCount
        {
            get
            {
                // ValueCount has no public setter; the class updates it through SetCurrentValue.
                return (int)GetValue(ValueCountProperty);
            }
        }

        /// <summary>
        /// Dependency property definition for <see cref="P:BarSeries3D.ValueCount"/> property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ValueCountProperty = System.Windows.DependencyProperty.Register(global::A.DK.B(54741), typeof(int), typeof(Arction.Wpf.Charting.Series3D.BarSeries3D), new System.Windows.PropertyMetadata(0, ValueCountChanged));

        internal static void ValueCountChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Gets or sets series value text display properties. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets series value text display properties. This is a dependency property.")]
        public Arction.Wpf.Charting.Titles.ValueTitle3DBar ValueLabelSettings
        {
            get
            {
                return (Arction.Wpf.Charting.Titles.ValueTitle3DBar)GetValue(ValueLabelSettingsProperty);
            }
            set
            {
                SetValue(ValueLabelSettingsProperty, value);
            }
        }

        /// <summary>
        /// Dependency property definition for <see cref="P:BarSeries3D.ValueLabelSettings"/> property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ValueLabelSettingsProperty = System.Windows.DependencyProperty.Register(global::A.DK.B(54762), typeof(Arction.Wpf.Charting.Titles.ValueTitle3DBar), typeof(Arction.Wpf.Charting.Series3D.BarSeries3D), new System.Windows.PropertyMetadata(null, ValueLabelSettingsChanged));

        internal static void ValueLabelSettingsChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BarSeries3D barSeries = (BarSeries3D)d;
            Arction.Wpf.Charting.Titles.ValueTitle3DBar newValue = (Arction.Wpf.Charting.Titles.ValueTitle3DBar)e.NewValue;
            // The reference check ends the re-entry that SetValueLabelStyle causes when it builds
            // a default for null.
            if (barSeries.m_valueLabelStyle == newValue) return;
            barSeries.SetValueLabelStyle(newValue);
            barSeries.FQB(0u);
        }

        /// <summary>
        /// Gets or sets series title. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets series title. This is a dependency property.")]
        public Arction.Wpf.Charting.Titles.SeriesTitle3DBar Title
        {
            get
            {
                return (Arction.Wpf.Charting.Titles.SeriesTitle3DBar)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        /// <summary>
        /// Dependency property definition for <see cref="P:BarSeries3D.Title"/> property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty TitleProperty = System.Windows.DependencyProperty.Register(global::A.DK.B(1015), typeof(Arction.Wpf.Charting.Titles.SeriesTitle3DBar), typeof(Arction.Wpf.Charting.Series3D.BarSeries3D), new System.Windows.PropertyMetadata(null, TitleChanged));

        internal static void TitleChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BarSeries3D barSeries = (BarSeries3D)d;
            Arction.Wpf.Charting.Titles.SeriesTitle3DBar newValue = (Arction.Wpf.Charting.Titles.SeriesTitle3DBar)e.NewValue;
            // The reference check ends the re-entry that SetTitle causes when it builds a default
            // title for null.
            if (barSeries.m_title == newValue) return;
            barSeries.SetTitle(newValue);
            barSeries.FQB(0u);
        }

        /// <summary>
        /// Gets or sets base level. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets base level. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "0")]
        public double BaseLevel
        {
            get
            {
                return (double)GetValue(BaseLevelProperty);
            }
            set
            {
                SetValue(BaseLevelProperty, value);
            }
        }

        /// <summary>
        /// Dependency property definition for <see cref="P:BarSeries3D.BaseLevel"/> property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty BaseLevelProperty = System.Windows.DependencyProperty.Register(global::A.DK.B(13517), typeof(double), typeof(Arction.Wpf.Charting.Series3D.BarSeries3D), new System.Windows.PropertyMetadata(0.0, BaseLevelChanged));

        internal static void BaseLevelChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BarSeries3D barSeries = (BarSeries3D)d;
            double newValue = (double)e.NewValue;
            // Every setting callback follows one pattern: stop when the backing field already
            // holds the value, otherwise store it, call XOB, then call FQB(0u).
            if (barSeries.m_dBaseLevel == newValue) return;
            barSeries.m_dBaseLevel = newValue;
            barSeries.XOB();
            barSeries.FQB(0u);
        }

        /// <summary>
        /// Gets or sets bar shape. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets bar shape. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(BarShape3D.Simple)]
        public BarShape3D Shape
        {
            get
            {
                return (BarShape3D)GetValue(ShapeProperty);
            }
            set
            {
                SetValue(ShapeProperty, value);
            }
        }

        /// <summary>
        /// Dependency property definition for <see cref="P:BarSeries3D.Shape"/> property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ShapeProperty = System.Windows.DependencyProperty.Register(global::A.DK.B(17513), typeof(BarShape3D), typeof(Arction.Wpf.Charting.Series3D.BarSeries3D), new System.Windows.PropertyMetadata(BarShape3D.Simple, ShapeChanged));

        internal static void ShapeChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BarSeries3D barSeries = (BarSeries3D)d;
            BarShape3D newValue = (BarShape3D)e.NewValue;
            // A new shape takes effect on the next EPB pass, which reads m_shape both to build the
            // ellipsoid mesh and to choose each bar's mesh.
            if (barSeries.m_shape == newValue) return;
            barSeries.m_shape = newValue;
            barSeries.XOB();
            barSeries.FQB(0u);
        }

        /// <summary>
        /// Gets or sets bar width. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets bar width. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "2")]
        public double BarWidth
        {
            get
            {
                return (double)GetValue(BarWidthProperty);
            }
            set
            {
                SetValue(BarWidthProperty, value);
            }
        }

        /// <summary>
        /// Dependency property definition for <see cref="P:BarSeries3D.BarWidth"/> property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty BarWidthProperty = System.Windows.DependencyProperty.Register(global::A.DK.B(54799), typeof(double), typeof(Arction.Wpf.Charting.Series3D.BarSeries3D), new System.Windows.PropertyMetadata(2.0, BarWidthChanged));

        internal static void BarWidthChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BarSeries3D barSeries = (BarSeries3D)d;
            double newValue = (double)e.NewValue;
            // In GroupedIndexedFitWidth, EPB uses its own computed width instead of this one. The
            // other grouping modes use this width directly.
            if (barSeries.m_dBarWidth == newValue) return;
            barSeries.m_dBarWidth = newValue;
            barSeries.XOB();
            barSeries.FQB(0u);
        }

        /// <summary>
        /// Gets or sets bar depth. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets bar depth. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "2")]
        public double BarDepth
        {
            get
            {
                return (double)GetValue(BarDepthProperty);
            }
            set
            {
                SetValue(BarDepthProperty, value);
            }
        }

        /// <summary>
        /// Dependency property definition for <see cref="P:BarSeries3D.BarDepth"/> property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty BarDepthProperty = System.Windows.DependencyProperty.Register(global::A.DK.B(54816), typeof(double), typeof(Arction.Wpf.Charting.Series3D.BarSeries3D), new System.Windows.PropertyMetadata(2.0, BarDepthChanged));

        internal static void BarDepthChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BarSeries3D barSeries = (BarSeries3D)d;
            double newValue = (double)e.NewValue;
            // Depth sets the bar size along the pick box's Z and is passed to the Simple, Beveled
            // and pyramid meshes and the ellipsoid scaling.
            if (barSeries.m_dBarDepth == newValue) return;
            barSeries.m_dBarDepth = newValue;
            barSeries.XOB();
            barSeries.FQB(0u);
        }

        /// <summary>
        /// Gets or sets corner percentage on roudend cylinder and beveled styles. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets corner percentage on roudend cylinder and beveled styles. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "25")]
        public double CornerPercentage
        {
            get
            {
                return (double)GetValue(CornerPercentageProperty);
            }
            set
            {
                SetValue(CornerPercentageProperty, value);
            }
        }

        /// <summary>
        /// Dependency property definition for <see cref="P:BarSeries3D.CornerPercentage"/> property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty CornerPercentageProperty = System.Windows.DependencyProperty.Register(global::A.DK.B(54833), typeof(double), typeof(Arction.Wpf.Charting.Series3D.BarSeries3D), new System.Windows.PropertyMetadata(25.0, CornerPercentageChanged, CoerceCornerPercentage), ValidateCornerPercentage);

        internal static void CornerPercentageChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BarSeries3D barSeries = (BarSeries3D)d;
            double newValue = (double)e.NewValue;
            // Used by the Beveled and RoundedCylinder meshes as a percentage of the bar width.
            if (barSeries.m_dCornerPercentage == newValue) return;
            barSeries.m_dCornerPercentage = newValue;
            barSeries.XOB();
            barSeries.FQB(0u);
        }

        /// <summary>
        /// Gets or sets detail level on some draw styles. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets detail level on some draw styles. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(60)]
        public int DetailLevel
        {
            get
            {
                return (int)GetValue(DetailLevelProperty);
            }
            set
            {
                SetValue(DetailLevelProperty, value);
            }
        }

        /// <summary>
        /// Dependency property definition for <see cref="P:BarSeries3D.DetailLevel"/> property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DetailLevelProperty = System.Windows.DependencyProperty.Register(global::A.DK.B(35465), typeof(int), typeof(Arction.Wpf.Charting.Series3D.BarSeries3D), new System.Windows.PropertyMetadata(60, DetailLevelChanged, CoerceDetailLevel), ValidateDetailLevel);

        internal static void DetailLevelChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BarSeries3D barSeries = (BarSeries3D)d;
            int newValue = (int)e.NewValue;
            // Passed to the Cone, Cylinder and RoundedCylinder meshes. It is quartered for the
            // rounded cylinder's second detail argument and halved for the ellipsoid mesh.
            if (barSeries.m_iDetailLevel == newValue) return;
            barSeries.m_iDetailLevel = newValue;
            barSeries.XOB();
            barSeries.FQB(0u);
        }

        private static bool ValidateCornerPercentage(object value)
        {
            // Accepts 1 to 50 inclusive. WPF rejects any other value with an ArgumentException
            // when it is set.
            double lfA = (double)value;
            return (1 <= lfA && lfA <= 50);
        }

        private static object CoerceCornerPercentage(System.Windows.DependencyObject d, object baseValue)
        {
            double lfValue = (double)baseValue;
            // Negative values become 1 and values above 50 become 50. Values from 0 to 50 are
            // returned as given.
            if (lfValue < 0)
                lfValue = 1;
            else if (50 < lfValue)
                lfValue = 50;
            return lfValue;
        }

        private static bool ValidateDetailLevel(object value)
        {
            // Only values above 4 pass: 5 is accepted, 4 is not.
            int lfA = (int)value;
            return (4 < lfA);
        }

        private static object CoerceDetailLevel(System.Windows.DependencyObject d, object baseValue)
        {
            int lfValue = (int)baseValue;
            // Raises anything below 4 to 4.
            if (lfValue < 4)
                lfValue = 4;
            return lfValue;
        }

        #endregion DependencyProperties

        #region Freezable
        /// <summary>
        /// Initializes a new instance of the <see cref="BarSeries3D"/> class.
        /// </summary>        
        public BarSeries3D() : base(null, Axis3DBinding.Primary, Axis3DBinding.Primary, Axis3DBinding.Primary)
        {
            // The parameterless form has no owner and binds all three axes to Primary. Both
            // constructors finish by calling Construct.
            Construct();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BarSeries3D"/> class.
        /// </summary>
        /// <param name="owner">Owning chart.</param>
        /// <param name="xAxis">X axis binding.</param>
        /// <param name="yAxis">Y axis binding.</param>
        /// <param name="zAxis">Z axis binding.</param>
        public BarSeries3D(Arction.Wpf.Charting.Views.View3D.View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis) : base(owner, xAxis, yAxis, zAxis)
        {
            Construct();
        }

        /// <summary>
        /// When implemented in a derived class, creates a new instance of the <see cref="T:System.Windows.Freezable" /> derived class.
        /// </summary>
        /// <returns>
        /// The new instance.
        /// </returns>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // Freezable cloning creates an empty instance through the parameterless constructor,
            // which also runs Construct and so builds the default title and label style.
            return new BarSeries3D();
        }
        #endregion Freezable
    }
}
