namespace Arction.WinForms.Charting.SeriesXY
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// Bars series present the data as vertical column(s).
    /// </summary>
    [Serializable()]
    [Description("Bars series present the data as vertical column(s).")]
    public partial class BarSeries : SeriesBaseXY
    {
#region Public type definitions

        /// <summary>
        /// The delegate to use for handlers that receive the OldDataDropped event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the OldDataDropped event.")]
        public delegate void OldDataDroppedEventHandler(object sender, OldDataDroppedBarSeriesEventArgs e);

#endregion Public type definitions
    
#region Protected instance fields

        /// <summary>
        /// Series values array.
        /// </summary>
        /// <hintTag><b>A</b>, <i>BarSeriesValue</i>
        /// <d>Thread safe object.  I.e. before accessing (reading or writing) this object, take the lock, do the job and release the lock.</d></hintTag>
        internal BarSeriesValue[] m_aValues = new BarSeriesValue[0];
        /// <summary>
        /// Lock object to use when accessing Series Values.
        /// </summary>
        [NonSerialized]
        protected object m_lockValues = new object();

        internal Arction.WinForms.Charting.Titles.SeriesTitle m_title;

        /// <summary>
        /// Bar border width.
        /// <br/>Range: 0 - 10
        /// </summary>
        internal float m_fBorderWidth = 1;

        /// <summary>
        /// Bar border color.
        /// </summary>
        internal Color m_colorBorder = Color.FromArgb(128, Color.Black);

        internal Fill m_fill;

        internal Arction.WinForms.Charting.Titles.BarLabelsStyle m_labelStyle;

        internal Shadow m_shadow;

        /// <summary>
        /// Bar thickness in pixels.
        /// </summary>
        internal int m_iBarThickness = 40;

        /// <summary>
        /// Base level value.
        /// </summary>
        internal double m_dBaseLevel = 0;

#endregion Protected instance fields

#region Non serialized fields

        /// <summary>
        /// Direct2D DrawData for drawing simple series, but also for shadows.
        /// </summary>
        [NonSerialized()]
        internal object GDB = null;
        /// <summary>
        /// Legend image
        /// </summary>
        [NonSerialized()]
        internal object YV = null;

        /// <summary>
        /// List containing all 2D rectangles rendered for this series.
        /// <br/>[2D, view]
        /// </summary>
        [NonSerialized()]
        private List<RectangleF> m_listRenderedRects = new List<RectangleF>();

        /// <summary>
        /// Layout and rendering for this series.
        /// </summary>
        [NonSerialized()]
        internal A.GE IDB = null;

        internal Fill m_fillLegendIcon;

        /// <summary>
        /// DesignTime values creation with values randomizer requires this flag to be active
        /// and it gets reset when Values-array is assigned.
        /// </summary>
        internal bool m_bValuesCreatedByDesignerRandomizer = false;

        [NonSerialized()]
        private BarSeries.OldDataDroppedEventHandler m_oldDataDropped;

#endregion Non serialized fields

#region Public constructor and destructor

        /// <summary>
        /// BarSeries constructor.
        /// </summary>
        public BarSeries()
        {
            // Call "constructor" 
            this.Construct();
        }
        /// <summary>
        /// Series constructor.
        /// </summary>
        /// <param name="ownerView">Owner view object.</param>
        /// <param name="axisX">X-axis to which the series is attached.</param>
        /// <param name="axisY">Y-axis to which the series is attached.</param>
        public BarSeries( Arction.WinForms.Charting.Views.ViewXY.ViewXY ownerView, Arction.WinForms.Charting.Axes.AxisX axisX, Arction.WinForms.Charting.Axes.AxisY axisY) : base(ownerView)
        {

            this.EP = axisY;
            this.DP = axisX;

            // Set top-reference.
            this.OAE(ownerView);

            // Call "constructor" 
            this.Construct();
        }
        /// <summary>
        /// BarSeries constructor.
        /// </summary>
        protected override void Construct()
        {
            // Call base constructor.
            base.Construct();

            // Each Create method disposes an existing fill, shadow or label style before making a
            // new one.
            this.IDB = new A.GE(this);

            this.CreateFill();
            this.CreateShadow();
            this.CreateLabelStyle();
            this.CreateTitle();
        }
        private void CreateFill()
        {
            if (this.m_fill != null)
            {
                this.m_fill.Dispose();
            }
            this.m_fill = new Fill(this);
            this.m_fill.m_color = DefaultColors.Bars;
            this.m_fill.m_colorGradient = DefaultColors.BarsGradient;
        }
        private void CreateShadow()
        {
            if (this.m_shadow != null)
            {
                this.m_shadow.Dispose();
            }
            this.m_shadow = new Shadow(this);
        }
        private void CreateLabelStyle()
        {
            if (this.m_labelStyle != null)
            {
                this.m_labelStyle.Dispose();
            }
            this.m_labelStyle = new Arction.WinForms.Charting.Titles.BarLabelsStyle(this);
        }
        private void CreateTitle()
        {
            this.m_title = new Arction.WinForms.Charting.Titles.SeriesTitle(this);
        }
        /// <summary>
        /// Dispose function.
        /// </summary>
        /// <param name="disposing">If true, managed resources should be disposed.  If false, only unmanaged.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.GDB != null)
                {
                    Arction.RenderingEngine.DrawData.DisposeAndNull(ref this.GDB);
                }
                if (this.IDB != null)
                {
                    this.IDB.Dispose();
                }
                if (this.m_shadow != null)
                {
                    this.m_shadow.Dispose();
                }
                if (this.m_title != null)
                {
                    this.m_title.Dispose();
                }
                if (this.m_fill != null)
                {
                    this.m_fill.Dispose();
                }
                if (this.m_labelStyle != null)
                {
                    this.m_labelStyle.Dispose();
                }
                if (this.m_fillLegendIcon != null)
                {
                    this.m_fillLegendIcon.Dispose();
                }
            }

            // References are dropped on both dispose paths. Children are disposed only when
            // disposing is true.
            this.m_aValues = null;
            this.IDB = null;
            this.m_shadow = null;
            this.m_title = null;
            this.m_fill = null;
            this.m_labelStyle = null;
            this.m_fillLegendIcon = null;

            // Call base.
            base.Dispose(disposing);
        }
        /// <summary>
        /// Called after deserialization.
        /// <br/>Lists which are not serialized are initialized here.
        /// </summary>
        /// <param name="context">Serialization context.</param>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            if (this.m_lockValues == null)
                this.m_lockValues = new object();

            // Some initializations are not possible in class constructor for serialization constructor, hence reset this list.
            this.m_listRenderedRects = new List<RectangleF>();

            // Values made by the designer randomizer are dropped on load. The flag is reset so
            // that values assigned later survive the next deserialization.
            if (this.m_bValuesCreatedByDesignerRandomizer == true)
            {
                this.Clear();
                this.m_bValuesCreatedByDesignerRandomizer = false;
            }

            // Links the restored children back to this series.
            this.YEC(this);
        }
        /// <summary>
        /// Gets series title as legend text.
        /// </summary>
        /// <param name="title">Out parameter for series title (legend text).</param>
        /// <returns><b>true</b> when ShowInLegendBox is true.</returns>
        internal override bool VGC(out string title)
        {
            title = this.m_title.m_strTitleText;
            return this.m_bShowInLegendBox;
        }
        /// <summary>
        /// Get title visual color.
        /// </summary>
        /// <returns>Title color.</returns>
        internal override Color WGC()
        {
            return this.m_title.m_color;
        }
        /// <summary>
        /// Make this object to reference to its chart and all its children.
        /// </summary>
        /// <param name="parent">Top object must be given here.</param>
        internal override bool YEC(A.JE parent)
        {
            // Call base.
            bool r = base.YEC(parent);

            // A null shadow is taken to mean the children were never created, so Construct builds
            // all of them instead of re-linking. In that case r reflects only the base call.
            if (this.m_shadow == null)
            {
                this.Construct();
            }
            else
            {
                if (this.m_shadow != null)
                {
                    r |= this.m_shadow.YEC(this);
                }
                if (this.m_fill != null)
                {
                    r |= this.m_fill.YEC(this);
                }
                if (this.m_labelStyle != null)
                {
                    r |= this.m_labelStyle.YEC(this);
                }
                if (this.m_title != null)
                {
                    r |= this.m_title.YEC(this);
                }
            }

            return r;
        }
        private void SetTitle(Arction.WinForms.Charting.Titles.SeriesTitle title)
        {
            if (this.m_title != null)
            {
                this.m_title.Dispose();
            }
            this.m_title = title;
            if (this.m_title != null)
            {
                this.m_title.YEC(this);
            }
            else
            {
                // Null is replaced by a fresh default title.
                this.CreateTitle();
            }
        }
        private void SetFill(Fill fill)
        {
            // Reassigning the current fill returns early, so that instance is never disposed and
            // then kept.
            if (this.m_fill == fill)
            {
                //Nothing to do.
                return;
            }
            if (this.m_fill != null)
            {
                this.m_fill.Dispose();
            }
            this.m_fill = fill;
            if (this.m_fill != null)
            {
                this.m_fill.YEC(this);
            }
            else
            {
                // Null brings back a default fill with the default bar colors instead of leaving
                // the series without one.
                this.CreateFill();
            }

        }
        private void SetLabelStyle(Arction.WinForms.Charting.Titles.BarLabelsStyle labels)
        {
            if (this.m_labelStyle != null)
            {
                this.m_labelStyle.Dispose();
            }
            this.m_labelStyle = labels;
            if (this.m_labelStyle != null)
            {
                this.m_labelStyle.YEC(this);
            }
            else
            {
                this.CreateLabelStyle();
            }
        }
        private void SetShadow(Shadow shadow)
        {

            this.m_shadow = shadow;

            if (this.m_shadow != null)
            {
                this.m_shadow.YEC(this);
            }
            else
            {
                // Null is replaced by a new default Shadow.
                this.CreateShadow();
            }


        }

        /// <summary>
        /// Clear bar series, remove all values.
        /// </summary>
        public override void Clear()
        {
            lock (this.m_lockValues)
            {
                this.m_aValues = new BarSeriesValue[0];
            }

            // Invalidation runs after the lock is released.
            this.WEC(this, this, (uint)ChartData.InvalidateFlags.SeriesData, "");
        }
        /// <summary>
        /// Comparison for ascending order by Value. IXD is its reverse.
        /// </summary>
        internal int HXD(BarSeriesValue value1, BarSeriesValue value2)
        {
            if (value1.Value < value2.Value)
                return -1;
            if (value1.Value == value2.Value)
                return 0;
            return 1;
        }
        internal int IXD(BarSeriesValue value1, BarSeriesValue value2)
        {
            if (value1.Value < value2.Value)
                return 1;
            if (value1.Value == value2.Value)
                return 0;
            return -1;
        }

        /// <summary>
        /// Set chart control regeneration.
        /// <br/>Implements series specific reset and calls then base class QEC.
        /// </summary>
        /// <param name="recursive">True is reset is recursive.</param>
        internal override void QEC(bool recursive = false)
        {
            base.QEC(recursive);
            if (this.m_title != null)
            {
                this.m_title.QEC();
            }
            if (this.IDB != null)
            {
                this.IDB.K();
            }

            // The rendered-rectangle list is emptied so that hit tests do not use old positions
            // before the next render.
            if (this.m_listRenderedRects != null)
            {
                this.m_listRenderedRects.Clear();
            }

            // Drawing data and the legend image are disposed so they are rebuilt on the next
            // render.
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref this.GDB);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref this.YV);

            if (this.m_fill != null)
            {
                this.m_fill.QEC();
            }
        }

        /// <summary>
        /// Set legend box image re-creation
        /// </summary>
        internal override void XGC()
        {
            base.XGC();
            
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref this.YV);

            // The legend icon fill is disposed and nulled so it is recreated together with YV.
            if (this.m_fillLegendIcon != null)     
                this.m_fillLegendIcon.Dispose();   
            this.m_fillLegendIcon = null;    
        }
        internal void JXD(RectangleF clipRectangle)
        { 
            foreach (RectangleF rect in this.IDB.C)
            {
                RectangleF rect2 = rect;
                // A clip rectangle with zero width means no clipping. A rectangle lying wholly
                // outside the clip has zero width after Intersect, so it is not stored and can
                // never be hit.
                if (0f < clipRectangle.Width)
                {
                    rect2.Intersect(clipRectangle);
                }
                if (0f < rect2.Width)
                {
                    this.m_listRenderedRects.Add(rect2);
                }
            }
        }
        /// <summary>
        /// Test if mouse x-, and y-coordinates are over a bar or not.
        /// </summary>
        /// <param name="x">X mouse position.</param>
        /// <param name="y">Y mouse position.</param>
        /// <param name="useDIP">if true, then parameters are given as DIPs, otherwise in physical pixels.</param>
        /// <returns>True if the position is over a bar.</returns>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            // The base test must pass first. DIP coordinates are converted to physical pixels
            // before they are compared with the rendered rectangles.
            if (!base.IsMouseOver(x, y, useDIP))
                return false;

            if (useDIP)
                MouseItemBase.SDD(ref x, ref y);
            
            if (this.m_listRenderedRects != null && 0 < this.m_listRenderedRects.Count)
            {
                foreach (RectangleF rect in this.m_listRenderedRects)
                {
                    // Edges count as inside on all four sides. The list holds only rectangles
                    // stored by JXD since the last QEC.
                    if (x >= rect.X && x <= rect.Right &&
                        y >= rect.Y && y <= rect.Bottom)
                    {
                        return true;
                    }
                }
            }
             
            return false;
        }
        /// <summary>
        /// Test if mouse x-, and y-coordinates are over a bar or not.
        /// </summary>
        /// <param name="x">X mouse position.</param>
        /// <param name="y">Y mouse position.</param>
        /// <param name="valueIndex">Value index of the bar.</param>
        /// <param name="useDIP">if true, then parameters are given as DIPs, otherwise in physical pixels.</param>
        /// <returns>True if the position is over a bar.</returns>
        public bool IsMouseOver(int x, int y, out int valueIndex, bool useDIP = false)
        {
            valueIndex = -1;
            if (!base.IsMouseOver(x, y, useDIP))
                return false;

            if (useDIP)
                MouseItemBase.SDD(ref x, ref y);

            int i = 0;
            if (this.IDB != null)
            {
                for (int j = 0; j < this.IDB.C.Count; j++)
                {
                    RectangleF r = this.IDB.C[j];
                    if (x >= r.X && x <= r.Right &&
                        y >= r.Y && y <= r.Bottom)
                    {
                        // IDB.I maps rectangle position j to a value index, so rectangle order
                        // need not match the order of Values. When rectangles overlap, the first
                        // match wins.
                        valueIndex = this.IDB.I[j];
                        return true;
                    }
                    i++;
                }
            }
            return false;
        }
        /// <summary>
        /// Get all bar rectangles as a list.
        /// </summary>
        /// <returns><see cref="RectangleF"/> array where each rectangle represents one bar visual rectangle.</returns>
        /// <remarks>By calling this function after Refresh(RedrawReason.Zooming), it can be used for example to get bar labels created manually for multiple LightningCharts and views to be exactly on the bar it is representing.</remarks>
        public RectangleF[] GetBarRectangles()
        {
            if (this.IDB != null)
            {
                // Returns a copy, so changing the array does not reach IDB.C. Returns null when
                // IDB is null, for example after Dispose.
                RectangleF[] rects = new RectangleF[this.IDB.C.Count];
                for (int i = 0; i < rects.Length; i++)
                {
                    rects[i] = this.IDB.C[i];
                }
                return rects;
            }
            return null;
        }
        internal void KXD(int index, int count)
        {
            // count is capped at the size of IDB.H. Example: with three entries, index 0 and count
            // 5, all three are disposed and then removed.
            int end = count;
            if (this.IDB.H.Count < count) end = this.IDB.H.Count;
            int a = index;
            for (int i = 0; i < end; i++)
            {
                this.IDB.H[a++].Dispose();
            }
            this.IDB.H.RemoveRange(index, end);
        }

        /// <summary>
        /// Load values from CSV file.
        /// <br/>CSV file format:
        /// <br/>Header: Location;Value;Text
        /// <br/>followed by any amount of lines, where each line has values in order above.
        /// </summary>
        /// <param name="fileName">File name where to load the series data.</param>
        /// <param name="separator">Separator flag.</param>
        /// <returns>True if the load was successful.</returns>
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            // A missing file returns false and leaves the existing values in place.
            if (!File.Exists(fileName))
                return false;

            bool success = true;

            List<BarSeriesValue> values = new List<BarSeriesValue>();

            try
            {
                // Open file for reading.
                using (StreamReader streamFile = new StreamReader(fileName))
                {


                    char lineSeparator, decimalSeparator;
                    ChartTools.O(separator, out lineSeparator, out decimalSeparator);

                    // Skip the header line.
                    {
                        // The first line is discarded whatever it holds, so a file without a
                        // header loses its first data row.
                        string readLine = streamFile.ReadLine();
                    }

                    string textLine = streamFile.ReadLine();
                    while (textLine != null)
                    {
                        // Each line must split into exactly three cells. Any other count stops the
                        // load with false and leaves Values untouched, so text cells cannot
                        // contain the separator.
                        string[] cells = textLine.Split(lineSeparator);
                        if (cells.Length != 3) { success = false; break; }

                        BarSeriesValue val = new BarSeriesValue();
                        val.Location = UAE(cells[0]);
                        val.Value = UAE(cells[1]);
                        val.Text = cells[2];
                        val.A = RectangleF.Empty;

                        values.Add(val);

                        textLine = streamFile.ReadLine();
                    }

                }
            }
            catch
            {
                success = false;
            }

            // Values are assigned only on full success and go through the property, which resets
            // the designer flag and invalidates. A file holding only a header loads as an empty
            // series.
            if (success)
            {
                this.Values = values.ToArray();
            }

            return success;
        }
        /// <summary>
        /// Delete value from data set.
        /// </summary>
        /// <param name="valueIndex">Value index in the data set.</param>
        /// <param name="invalidateChart">Request invalidate for chart.</param>
        /// <returns>True if valid index and operation successful.</returns>
        public bool DeleteValue(int valueIndex, bool invalidateChart)
        {
            bool ready = false;

            lock (this.m_lockValues)
            {
                // Validate index
                if (valueIndex >= 0 && valueIndex < this.m_aValues.Length)
                {

                    // Example: with five values and index 2, items 0-1 are copied, then items 3-4
                    // go into slots 2-3 of a four-item array.
                    int valueCount = this.m_aValues.Length - 1;
                    BarSeriesValue[] values = new BarSeriesValue[valueCount];

                    System.Array.Copy(this.m_aValues, values, valueIndex);
                    System.Array.Copy(this.m_aValues, valueIndex + 1, values, valueIndex, valueCount - valueIndex);

                    this.m_aValues = values;

                    ready = true;
                }
            } // End lock.

            // Invalidation is requested even when the index was out of range and nothing was
            // removed.
            if (invalidateChart)
            {
                this.WEC(this, this, (uint)ChartData.InvalidateFlags.SeriesData, "");
            }

            return ready;
        }

        /// <summary>
        /// Gets series values count.
        /// </summary>
        [Description("Values count stored in the Values array.")]
        public int ValuesCount
        {
            get
            {
                return this.m_aValues.Length;
            }
        }
        /// <summary>
        /// Get X-value of the item.
        /// </summary>    
        /// <param name="valueIndex">Value index.</param>
        public double GetXValue(int valueIndex)
        {
            // An out-of-range index returns 0 instead of throwing, so 0 can mean either a real
            // value or a bad index.
            if (valueIndex >= 0 && valueIndex < this.m_aValues.Length)
                return this.m_aValues[valueIndex].Location;
            return 0;
        }
        /// <summary>
        /// Get Y-value of the item.
        /// </summary>    
        /// <param name="valueIndex">Value index.</param>
        public double GetYValue(int valueIndex)
        {
            if (valueIndex >= 0 && valueIndex < this.m_aValues.Length)
                return this.m_aValues[valueIndex].Value;
            return 0;
        }
        /// <summary>
        /// Get text of the item.
        /// </summary>
        /// <param name="valueIndex">Value index.</param>
        public string GetText(int valueIndex)
        {
            // An out-of-range index returns an empty string instead of throwing.
            if (valueIndex >= 0 && valueIndex < this.m_aValues.Length)
                return this.m_aValues[valueIndex].Text;
            return "";
        }

        /// <summary>
        /// Sort the data points of the series by their y-values.
        /// </summary>
        /// <param name="ascending">Order to sort: ascending or descending</param>
        public void SortData(bool ascending)
        {
            if (this.m_aValues == null || this.m_aValues.Length < 1)
                return;

            int size = this.m_aValues.Length;

            List<BarSeriesValue> yPosValues = new List<BarSeriesValue>(size);
            List<BarSeriesValue> yNegValues = new List<BarSeriesValue>(size);

            int arrayCount = size;
            for (int i = 0; i < arrayCount; i++)
            {
                if (this.m_aValues[i].Value < 0d)
                    yNegValues.Add(this.m_aValues[i]);
                else
                    yPosValues.Add(this.m_aValues[i]);
            }

            // Values are split by sign, each group is sorted on its own, and non-negative values
            // always come before negative ones. Example: 3, -1, 5, -5 give 5, 3, -5, -1 when
            // ascending and 3, 5, -1, -5 when not. Zero goes with the non-negative group.
            if (ascending)
            {
                // List.Sort is not stable, so bars with equal values can change places.
                yPosValues.Sort(IXD);    // Sort by value
                yNegValues.Sort(HXD);    // Sort by value                 
            }
            else
            {
                yPosValues.Sort(HXD);    // Sort by value
                yNegValues.Sort(IXD);    // Sort by value
            }

            List<BarSeriesValue> l3 = new List<BarSeriesValue>(arrayCount);
            l3.AddRange(yPosValues);
            l3.AddRange(yNegValues);

            // The result replaces m_aValues as a new array. No invalidation is requested, so the
            // chart shows the new order only after something else invalidates it.
            this.m_aValues = l3.ToArray();
        }
        /// <summary>
        /// Delete all values before the x-value. 
        /// </summary>
        /// <param name="xValue">x-value</param>
        public void DeleteValuesBeforeX(double xValue)
        {
            lock (this.m_lockValues)
            {
                int size = this.m_aValues.Length;
                int deleteCount = 0;

                // The scan stops at the first value whose Location is at least xValue, so only a
                // leading run is removed and values are assumed to be in ascending Location order.
                // Example: locations 1, 2, 5, 3 with xValue 4 remove the first two and keep 5 and
                // 3.
                for (int i = 0; i < size; i++)
                {
                    if (this.m_aValues[i].Location >= xValue)
                        break;
                    deleteCount++;
                }

                // If every value lies before xValue the result is an empty array. No invalidation
                // is requested and no OldDataDropped event is raised here.
                BarSeriesValue[] newValues = new BarSeriesValue[size - deleteCount];

                Array.Copy(this.m_aValues, deleteCount, newValues, 0, size - deleteCount);

                this.m_aValues = newValues;
            } // End lock.
        }
        /// <summary>
        /// Save the content of this series to CSV file.
        /// <br/>CSV file format:
        /// <br/>Header: Location;Value;Text
        /// <br/>followed by any amount of lines, where each line has values in order above.
        /// </summary>
        /// <param name="fileName">File name where to save the series data.</param>
        /// <param name="separator">Separator flag.</param>
        /// <returns>True if saving was successful.</returns>
        public override bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            // Delete file if exists.
            if (File.Exists(fileName))
            {                
                // The file is deleted and then recreated. Exceptions from File.Delete and
                // File.CreateText are not caught here, unlike in LoadFromCSV.
                File.Delete(fileName);
            }

            bool success = false;

            // Open file for writing.
            using (StreamWriter streamFile = File.CreateText(fileName))
            {
                // With a null value array the file stays empty, without even the header, and the
                // method still returns true.
                if (this.m_aValues != null)
                {
                    BarSeriesValue val;

                    char lineSeparator, decimalSeparator;
                    ChartTools.O(separator, out lineSeparator, out decimalSeparator);

                    streamFile.WriteLine("" + "Location" + lineSeparator + "Value" + lineSeparator + "Text" + "" + "");

                    int count = this.m_aValues.Length;
                    for (int i = 0; i < count; i++)
                    {
                        val = this.m_aValues[i];

                        // Text is written as is. Text containing the separator gives a line with
                        // extra cells, which LoadFromCSV rejects.
                        string knot = string.Format("" + "{0}" + lineSeparator + "{1}" + lineSeparator + "{2}" + "", ChartTools.P(val.Location, decimalSeparator), ChartTools.P(val.Value, decimalSeparator), val.Text);
                        
                        streamFile.WriteLine(knot);
                    }
                }

                success = true;
            }

            return success;
        }

        /// <summary>
        /// Get a given string that needs to be inserted into the chart legal text box/panel.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Occurs when old data points have been dropped.
        /// </summary>
        [Description("Occurs when old data points have been dropped.")]
        public event BarSeries.OldDataDroppedEventHandler OldDataDropped
        {
            add
            {
                Delegate r;
                BarSeries.OldDataDroppedEventHandler d;
                do
                {
                    // Lock-free add: retries until no other thread has changed the delegate
                    // between the read and the exchange.
                    d = this.m_oldDataDropped;
                    r = Delegate.Combine(d, value);
                }
                while (Interlocked.CompareExchange<BarSeries.OldDataDroppedEventHandler>(ref this.m_oldDataDropped, (BarSeries.OldDataDroppedEventHandler)r, d) != d);
            }
            remove
            {
                Delegate r;
                BarSeries.OldDataDroppedEventHandler d;
                do
                {
                    // Same retry loop as add, for removal.
                    d = this.m_oldDataDropped;
                    r = Delegate.Remove(d, value);
                }
                while (Interlocked.CompareExchange<BarSeries.OldDataDroppedEventHandler>(ref this.m_oldDataDropped, (BarSeries.OldDataDroppedEventHandler)r, d) != d);
            }
        }

        /// <summary>
        /// If there is some old data that should be dropped.
        /// </summary>
        /// <param name="existingDataPointMinX">Min X value of existing data point.</param>
        /// <param name="dropDataBeforeX">Request to drop data before X value.</param>
        internal void LXD(double existingDataPointMinX, double dropDataBeforeX)
        {
            // Raised synchronously on the calling thread, and only when a handler is attached.
            if (this.m_oldDataDropped != null)
            {
                OldDataDroppedBarSeriesEventArgs args = new OldDataDroppedBarSeriesEventArgs();
                args.DroppedBeforeX = dropDataBeforeX;
                args.ExistingDataPointMinX = existingDataPointMinX;
                // Call event.
                args.Series = this;
                this.m_oldDataDropped(this, args);
            }
        }

#endregion Public functions

#region Public interface

        /// <summary>
        /// Add value to the data set.
        /// </summary>
        /// <param name="xValue">X value of the new data point.</param>
        /// <param name="yValue">Absolute Y value of the new data point.</param>
        /// <param name="text">Value text.</param>
        /// <param name="invalidateChart">Request invalidate for chart. If specified as false, then user needs to call Invalidate or Refresh on chart explicitly.</param>
        /// <returns>Index of the new value.</returns>
        public int AddValue(double xValue, double yValue, string text, bool invalidateChart)
        {
            // The array is replaced rather than grown in place, so a reader holding the old
            // reference keeps an unchanged snapshot.
            lock (this.m_lockValues)
            {
                int newSize = this.m_aValues.Length + 1;

                BarSeriesValue[] newarray = new BarSeriesValue[newSize];

                Array.Copy(this.m_aValues, newarray, this.m_aValues.Length);
                // Fields are set directly on the new array element. This relies on BarSeriesValue
                // being a value type.
                newarray[newSize - 1].Location = xValue;
                newarray[newSize - 1].Value = yValue;
                newarray[newSize - 1].Text = text;

                this.m_aValues = newarray;
            } // End lock.

            if (invalidateChart)
            {
                this.WEC(this, this, (uint)ChartData.InvalidateFlags.SeriesData, "");
            }

            // Returns the index of the last element of the current array.
            return this.m_aValues.Length - 1;
        }
        /// <summary>
        /// Set the value by index.
        /// </summary>
        /// <param name="valueIndex">Value index to modify.</param>
        /// <param name="xValue">X value.</param>
        /// <param name="yValue">Absolute Y value for the bar.</param>
        /// <param name="text">Value text.</param>
        /// <param name="invalidateChart">Request invalidate for chart. If specified as false, then user needs to call Invalidate or Refresh on chart explicitly.</param>
        /// <returns>True if valid index and operation successful.</returns>
        public bool SetValue(int valueIndex, double xValue, double yValue, string text, bool invalidateChart)
        {
            bool ready = false;

            lock (this.m_lockValues)
            {
                // Validate index
                if (valueIndex >= 0 && valueIndex < this.m_aValues.Length)
                {                    
                    this.m_aValues[valueIndex].Location = xValue;
                    this.m_aValues[valueIndex].Value = yValue;
                    this.m_aValues[valueIndex].Text = text;
                    // A is reset along with the other fields, as LoadFromCSV and InvalidateData
                    // also do.
                    this.m_aValues[valueIndex].A = RectangleF.Empty;

                    ready = true;
                }
            } // End lock.

            if (invalidateChart)
            {
                this.WEC(this, this, (uint)ChartData.InvalidateFlags.SeriesData, "");
            }

            return ready;
        }

        public override void InvalidateData()
        {
            for (int i = 0; i < this.m_aValues.Length; i++)
            {
                // A is cleared on every value before the base class resets and invalidates.
                this.m_aValues[i].A = RectangleF.Empty;
            }
            
            // Call base to call reset and invalidate.
            base.InvalidateData();
        }

        /// <summary>
        /// Series title.
        /// </summary>
        [Description("Series title.")]
        public Arction.WinForms.Charting.Titles.SeriesTitle Title
        {
            get
            {
                return this.m_title;
            }
            set
            {
                this.SetTitle(value);
                this.WEC(this, this, 0, "");
            }
        }
        /// <summary>
        /// Color fill.
        /// </summary>
        [Description("Fill.")]
        public Fill Fill
        {
            get
            {
                return this.m_fill;
            }
            set
            {
                this.SetFill(value);
                this.WEC(this, this, (uint)ChartData.InvalidateFlags.Fill, "");
            }
        }
        /// <summary>
        /// Style of the bar labels.
        /// </summary>        
        [Description("Bar labels style.")]
        public Arction.WinForms.Charting.Titles.BarLabelsStyle LabelStyle
        {
            get
            {
                return this.m_labelStyle;
            }
            set
            {
                this.SetLabelStyle(value);
                this.WEC(this, this, 0, "");
            }
        }
        /// <summary>
        /// Border width.
        /// <br/>Range: 0 - 10
        /// </summary> 
        [DefaultValue(typeof(float), "1")]
        [Description("Border width.")]
        public float BorderWidth
        {
            get
            {
                return this.m_fBorderWidth;
            }
            set
            {
                // Example: -2 becomes 0 and 12.5 becomes 10.
                if (value < 0)
                {
                    value = 0;
                }
                else if (10 < value)
                {
                    value = 10;
                }
                this.m_fBorderWidth = value;
                this.WEC(this, this, (uint)ChartData.InvalidateFlags.Fill, "");
            }
        }
        /// <summary>
        /// Border color.
        /// </summary>
        [Description("Border color.")]
        public Color BorderColor
        {
            get
            {
                return this.m_colorBorder.ToPublicColor();
            }
            set
            {
                this.m_colorBorder = value.ToWinFormsColor();
                this.WEC(this, this, (uint)ChartData.InvalidateFlags.Fill, "");
            }
        }

        /// <summary>
        /// Shadow below the bar.
        /// </summary>
        [Description("Shadow below the bar.")]
        public Shadow Shadow
        {
            get
            {
                return this.m_shadow;
            }
            set
            {
                SetShadow(value);
                this.WEC(this, this, 0, "");
            }
        }
        /// <summary>
        /// Series values.
        /// </summary>
        [Description("Series values.")]
        public BarSeriesValue[] Values
        {
            get
            {
                // Returns the live array, not a copy. Element edits made through it do not take
                // m_lockValues and do not request invalidation.
                return this.m_aValues;
            }
            set
            {
                lock (this.m_lockValues)
                {
                    // The caller's array is stored by reference, null as an empty array. Clearing
                    // m_bValuesCreatedByDesignerRandomizer below keeps these values from being
                    // dropped in OnDeserialized.
                    this.m_aValues = value ?? new BarSeriesValue[0];
                } // End lock

                this.m_bValuesCreatedByDesignerRandomizer = false;

                this.WEC(this, this, (uint)ChartData.InvalidateFlags.SeriesData, "");
            }
        }
        /// <summary>
        /// Bar thickness in pixels.
        /// </summary>
        [Description("Bar thickness in pixels.")]
        [DefaultValue(40)]
        public int BarThickness
        {
            get
            {
                return this.m_iBarThickness;
            }
            set
            {
                // Thickness never drops below 1 pixel and has no upper limit. A change invalidates
                // series data, not only the fill.
                if (value < 1)
                    value = 1;
                this.m_iBarThickness = value;
                this.WEC(this, this, (uint)ChartData.InvalidateFlags.SeriesData, "");
            }
        }
        /// <summary>
        /// Base level value.
        /// </summary>
        [DefaultValue(0)]
        [Description("Base level value.")]
        public double BaseLevel
        {
            get
            {
                return this.m_dBaseLevel;
            }
            set
            {
                this.m_dBaseLevel = value;
                this.WEC(this, this, (uint)ChartData.InvalidateFlags.SeriesData, "");
            }
        }

#endregion Public interface
    }
}
