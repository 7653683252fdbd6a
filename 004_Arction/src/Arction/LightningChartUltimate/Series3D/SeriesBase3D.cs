namespace Arction.LightningChartUltimate.Series3D
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using Axes;
    using Views;
    using Views.View2D;
    using Views.View3D;
    using TypeConverters;
    using System.Windows.Forms;
    using System.Drawing;
    using SharpDX;
    using System.Globalization;
    using D3D9 = SharpDX.Direct3D9;

    /// <summary>
    /// Base class for all series.
    /// </summary>
    [Serializable]
    [Description("Base class for all series.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public abstract partial class SeriesBase3D : MouseItemBase, IDisposable
    {
        #region Variables

        // Owners.
        [NonSerialized]
        internal Axis3DBase m_xAxis;
        [NonSerialized]
        internal Axis3DBase m_yAxis;
        [NonSerialized]
        internal Axis3DBase m_zAxis;

        internal Material3D m_material;           // Custom coloring settings.

        // Axis bindings.
        internal Axis3DBinding m_xAxisBinding;
        internal Axis3DBinding m_yAxisBinding;
        internal Axis3DBinding m_zAxisBinding;

        internal bool m_bIncludeInAutoFit;				// Include in autofit.
        [NonSerialized]
        protected bool m_bMinMaxCalculated = false;     // MinMax calculated.

        [NonSerialized]
        internal LegendBoxMouseObject m_legendObject;
        internal bool m_bShowInLegendBox = true;        // Show in legend box.

        [NonSerialized]
        internal float m_fBaseValue = -1;

        [NonSerialized]
        internal bool m_bMouseHighlight;
        [NonSerialized]
        internal bool m_bHighlight;
        [NonSerialized]
        internal bool m_bInternalStateA;
        [NonSerialized]
        internal bool m_bInternalStateB;
        [NonSerialized]
        internal bool m_bInternalStateC = true;

        internal bool m_bVisible = true;   // Is series visible.

        // Cached min-max values.
        [NonSerialized]
        PointDouble3D m_pMin = new PointDouble3D();
        [NonSerialized]
        PointDouble3D m_pMax = new PointDouble3D();
        #endregion variables

        // Series constructor
        public SeriesBase3D(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
            : base(owner)
        {
            // Only the bindings are stored here. The axis fields stay null until SetAxes runs with
            // an owner.
            this.m_xAxisBinding = xAxis;
            this.m_yAxisBinding = yAxis;
            this.m_zAxisBinding = zAxis;
        }

        /// <summary>
        /// Clears the series data.
        /// </summary>
        public abstract void Clear();

        /// <summary>
        /// Called after the axes have been assigned to the series.
        /// </summary>
        internal abstract void OnAxesAssigned();

        /// <summary>
        /// Construction setting defaults.
        /// </summary>
        protected virtual void Construct()
        {
            // Create palete coloring.
            this.CreateMaterial();

            this.SetAxes();

            // By default series does not have mouse interaction.
            this.m_bMouseInteraction = false;

            // The legend object is not serialized, so OnDeserialized creates it again in the same
            // way.
            this.m_legendObject = new LegendBoxMouseObject(this);
        }

        /// <summary>
        /// If there are no mouse interactions, component 
        /// is always highlighted.
        /// Otherwise only when cursor is over the component,
        /// either legend-box element or actual item inside the chart.
        /// </summary>
        public virtual bool IsHighlighted()
        {
            // The result depends only on the mouse highlight and visibility. m_bHighlight, which
            // SetHighlight sets, is not consulted here.
            return (m_bMouseHighlight) && this.m_bVisible;
        }

        /// <summary>
        /// Sets highlight.
        /// </summary>
        public void SetHighlight()
        {
            bool prevHighlight = this.m_bHighlight;
            this.m_bHighlight = true;
            // Notifies only on an actual change, so repeated calls send nothing.
            if (prevHighlight != this.m_bHighlight)
            {
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        /// <summary>
        /// Removes highlight.
        /// </summary>
        public void RemoveHighlight()
        {
            bool prevHighlight = this.m_bHighlight;
            this.m_bHighlight = false;
            if (prevHighlight != this.m_bHighlight)
            {
                // Notifies only on an actual change, so removing an absent highlight sends
                // nothing.
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        /// <summary>
        /// Create new material.
        /// </summary>
        protected virtual void CreateMaterial()
        {
            this.m_material = new Material3D(this);
        }

        /// <summary>
        /// Setting axes to the series.
        /// </summary>
        internal void SetAxes()
        {
            // Without an owner the axes stay null, and SetSubNodeOwners resolves them later.
            if (this.Owner == null) return;

            View3D ownerView = this.Owner as View3D;

            // Any binding other than Primary selects the secondary axis. Owner must be a View3D;
            // any other owner type leaves ownerView null and this line throws.
            if (this.m_xAxisBinding == Axis3DBinding.Primary)
                this.m_xAxis = ownerView.m_XAxisPrimary3D;
            else this.m_xAxis = ownerView.m_XAxisSecondary3D;

            if (this.m_yAxisBinding == Axis3DBinding.Primary) this.m_yAxis = ownerView.m_YAxisPrimary3D;
            else this.m_yAxis = ownerView.m_YAxisSecondary3D;

            if (this.m_zAxisBinding == Axis3DBinding.Primary)
                this.m_zAxis = ownerView.m_ZAxisPrimary3D;
            else this.m_zAxis = ownerView.m_ZAxisSecondary3D;
        }

        /// <summary>
        /// Returns the legend color of the bar.
        /// </summary>
        internal virtual Color GetLegendColor()
        {
            return Color.Gray;
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~SeriesBase3D()
        {
            // Clear data.
            this.Dispose();
        }

        public static implicit operator LegendBoxMouseObject(SeriesBase3D s)
        {
            // Converting a null series throws NullReferenceException.
            return s.m_legendObject;
        }

        /// <summary>
        /// Clear data.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

        }

        /// <summary>
        /// Restores the legend object and sub node owners after deserialization.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // The legend object and the axes are not serialized. The legend object is recreated
            // here, and SetSubNodeOwners resolves the axes again because they are null.
            this.m_legendObject = new LegendBoxMouseObject(this);
            this.SetSubNodeOwners(this);
        }

        #region Properties
        /// <summary>
        /// View where series is currently drawn.
        /// </summary>
        [Description("Owner view.")]
        [Browsable(false)]
        public View3D OwnerView
        {
            get
            {
                return this.Owner as View3D;
            }
        }
        /// <summary>
        /// Material of data point.
        /// </summary>
        [Description("Series material.")]
        public Material3D Material
        {
            get { return this.m_material; }
            set
            {
                this.SetMaterial(value);

                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Axis the series are associated with.
        /// </summary>
        [DefaultValue(Axis3DBinding.Primary)]
        [Description("X axis binding.")]
        public Axis3DBinding XAxisBinding
        {
            get { return this.m_xAxisBinding; }
            set
            {
                this.SetXAxisBinding(value);

                ChildPropertyChanged(this, this, 96u, "");
            }
        }

        /// <summary>
        /// Gets the x-axis associated with the series.
        /// </summary>
        public Axis3DBase GetXAxis()
        {
            // Resolves the axis from the current binding on every call instead of returning the
            // cached field. Owner must be a View3D.
            View3D ownerView = this.Owner as View3D;

            if (this.m_xAxisBinding == Axis3DBinding.Primary)
                return (ownerView.m_XAxisPrimary3D);
            else
                return (ownerView.m_XAxisSecondary3D);
        }

        /// <summary>
        /// Axis the series are associated with.
        /// </summary>
        [Description("Y axis binding.")]
        [DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding YAxisBinding
        {
            get { return this.m_yAxisBinding; }
            set
            {
                this.SetYAxisBinding(value);

                ChildPropertyChanged(this, this, 4192u, "");
            }
        }

        /// <summary>
        /// Gets the y-axis associated with the series.
        /// </summary>
        public Axis3DBase GetYAxis()
        {
            View3D ownerView = this.Owner as View3D;

            if (this.m_yAxisBinding == Axis3DBinding.Primary)
                return (ownerView.m_YAxisPrimary3D);
            else
                return (ownerView.m_YAxisSecondary3D);
        }

        /// <summary>
        /// Axis the series are associated with.
        /// </summary>
        [Description("Z axis binding.")]
        [DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding ZAxisBinding
        {
            get { return this.m_zAxisBinding; }
            set
            {
                this.SetZAxisBinding(value);

                ChildPropertyChanged(this, this, 96u, "");
            }
        }

        /// <summary>
        /// Gets the z-axis associated with the series.
        /// </summary>
        public Axis3DBase GetZAxis()
        {
            View3D ownerView = this.Owner as View3D;

            if (this.m_zAxisBinding == Axis3DBinding.Primary)
                return (ownerView.m_ZAxisPrimary3D);
            else
                return (ownerView.m_ZAxisSecondary3D);
        }
        /// <summary>
        /// Include in autofit flag.
        /// </summary>
        [DefaultValue(false)]
        [Description("Include in autofit.")]
        public bool IncludeInAutoFit
        {
            get { return this.m_bIncludeInAutoFit; }
            set
            {
                this.m_bIncludeInAutoFit = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Gets or sets the value that indicates whether the data series are visible.
        /// </summary>
        [DefaultValue(true)]
        [Description("Is the series visible.")]
        public bool Visible
        {
            get
            {
                return this.m_bVisible;
            }
            set
            {
                this.m_bVisible = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Gets or sets the value that indicates whether the data series is visible in legend box.
        /// </summary>
        [DefaultValue(true)]
        [Description("Enlists the series title text in Legend box of the chart.")]
        public bool ShowInLegendBox
        {
            get
            {
                return this.m_bShowInLegendBox;
            }
            set
            {
                this.m_bShowInLegendBox = value;
                ChildPropertyChanged(this, this, 16u, "");
            }
        }

        #endregion Properties

        #region value events
        /// <summary>
        /// Series value event arguments class.
        /// </summary>
        [Description("Series value event arguments class.")]
        public class SeriesValueEventArguments : EventArgs
        {
            private double m_value = 0.0;
            private SeriesBase3D m_series = null;
            /// <summary>
            /// Starts empty, and it is the only value that handlers can change.
            /// </summary>
            private string m_valueAsString = "";

            /// <summary>
            /// The constructor with the parameters specified.
            /// </summary>
            /// <param name="value">the value of the point.</param>
            /// <param name="series">the instance of the series the value resides in.</param>
            public SeriesValueEventArguments(double value, SeriesBase3D series)
            {
                this.m_value = value;
                this.m_series = series;
            }

            /// <summary>
            /// Gets the value corresponding to the point.
            /// </summary>
            [Description("Value.")]
            public double Value
            {
                get
                {
                    return this.m_value;
                }
            }

            /// <summary>
            /// Gets the series object dragged the dragging initiated from.
            /// </summary>
            [Description("Series.")]
            public SeriesBase3D Series
            {
                get
                {
                    return this.m_series;
                }
            }

            /// <summary>
            /// Gets or sets the value that should be displayed to the user
            /// as the return value of the drag'n'drop operation.
            /// </summary>
            [Description("Value as string.")]
            public string ValueAsString
            {
                get
                {
                    return this.m_valueAsString;
                }
                set
                {
                    this.m_valueAsString = value;
                }
            }
        }
        #endregion

        #region set/get value interface

        /// <summary>
        /// Sets the material of the series.
        /// </summary>
        /// <param name="value">The material to be set.</param>
        private void SetMaterial(Material3D value)
        {
            // A null value is replaced by a new default material, so m_material is never null
            // after this setter.
            this.m_material = value;
            if (this.m_material != null) this.m_material.SetSubNodeOwners(this);
            else this.CreateMaterial();
        }

        /// <summary>
        /// Sets the X axis binding.
        /// </summary>
        /// <param name="value">The axis binding.</param>
        private void SetXAxisBinding(Axis3DBinding value)
        {
            this.m_xAxisBinding = value;
            View3D ownerView = this.Owner as View3D;

            // Without a View3D owner only the binding is stored. SetSubNodeOwners resolves axes
            // later, but only while at least one axis is still null.
            if (ownerView != null)
            {
                if (this.m_xAxisBinding == Axis3DBinding.Primary)
                    this.m_xAxis = ownerView.m_XAxisPrimary3D;
                else this.m_xAxis = ownerView.m_XAxisSecondary3D;
            }
        }

        /// <summary>
        /// Sets the Y axis binding.
        /// </summary>
        /// <param name="value">The axis binding.</param>
        private void SetYAxisBinding(Axis3DBinding value)
        {
            this.m_yAxisBinding = value;
            View3D ownerView = this.Owner as View3D;

            if (ownerView != null)
            {
                if (this.m_yAxisBinding == Axis3DBinding.Primary)
                    this.m_yAxis = ownerView.m_YAxisPrimary3D;
                else this.m_yAxis = ownerView.m_YAxisSecondary3D;
            }
        }

        /// <summary>
        /// Sets the Z axis binding.
        /// </summary>
        /// <param name="value">The axis binding.</param>
        private void SetZAxisBinding(Axis3DBinding value)
        {
            this.m_zAxisBinding = value;
            View3D ownerView = this.Owner as View3D;

            if (ownerView != null)
            {
                if (this.m_zAxisBinding == Axis3DBinding.Primary)
                    this.m_zAxis = ownerView.m_ZAxisPrimary3D;
                else this.m_zAxis = ownerView.m_ZAxisSecondary3D;
            }
        }
        #endregion set/get value interface

        #region Process mouse events
        /// <summary>
        /// Process all necessary mouse events and also send the appropriate mouse events to
        /// the child items.
        /// </summary>
        /// <param name="e">Current mouse event arguments.</param>
        /// <param name="mEvent">Current mouse event type.</param>
        /// <param name="ray">Ray projected from the mouse position.</param>
        /// <param name="rayIntersection">Result of the ray intersection test with the view.</param>
        /// <returns>true if any mouse visual state has changed.</returns>
        internal virtual bool ProcessMouses3D(MouseEventArgs e, MouseEventType mEvent, Ray ray, RayIntersection rayIntersection)
        {
            // If series has no mouse interactions.
            if (!this.m_bMouseInteraction)
            {
                // Without mouse interaction the state is forced to Idle and no redraw is
                // requested. Construct turns interaction off by default.
                this.m_mouseObjectState = ObjectMouseState.Idle;
                return false;
            }

            // Positions are taken relative to the inner rectangle, so nothing is tested without an
            // owner and local dimensions.
            if (this.Owner == null || this.m_localDimensions == null || this.m_localDimensions.m_rectangleInner == null)
            {
                return false;
            }

            // Store mouse arguments and use them if requested when raising the event.
            this.m_mouseEventArguments = e;
            this.m_mouseEventType = mEvent;

            // Get mouse position coordinates.
            // Use the inner rectangle as the reference point.
            int mouseX = this.m_localDimensions.RelativeMouseX;
            int mouseY = this.m_localDimensions.RelativeMouseY;

            // Store the last position of the cursor.
            m_bHasAnyMouseObjectStateChanged = false;
            // On mouse down the last position equals the current one, so a drag starts with zero
            // movement. Otherwise the last position is the one from the previous event.
            if (mEvent == MouseEventType.BeforeMouseDown)
            {
                this.m_iLastMouseX = mouseX;
                this.m_iLastMouseY = mouseY;
            }
            else
            {
                this.m_iLastMouseX = this.m_iMouseX;
                this.m_iLastMouseY = this.m_iMouseY;
            }

            this.m_iMouseX = mouseX;
            this.m_iMouseY = mouseY;

            // Store the previous state of the element.
            this.m_previousMouseObjectState = this.m_mouseObjectState;

            // If old value is to stay -> set the mouse state to become over the object
            if (rayIntersection == RayIntersection.RayIntersectsWithPlaneXY_IBox3DIsClickable)
            {
                // Plane results settle the mouse-over state without a box test. A result that
                // matches none of these three cases keeps the previous m_bMouseOver value.
                m_bMouseOver = true;
            }
            // Otherwise, remove mouse over.
            if (rayIntersection == RayIntersection.RayIntersectsWithPlaneXY_IBox3DIsNotClickable)
            {
                m_bMouseOver = false;
            }
            // If intersection with Box3D must be tested, because intersection with plane XY with clickable chart viewport test produced result false.
            if (rayIntersection == RayIntersection.RayDidntIntersectWithPlaneXY)
            {
                // Check intersection with Box3D.
                float distance = 0f;
                // The position passed here is relative to the inner rectangle, and the returned
                // distance is not used.
                m_bMouseOver = ProcessRayIntersectionWithBox3DAndReturnDistanceFromCameraEye((int)m_iMouseX, (int)m_iMouseY, ray, out distance);
            }

            if (m_bMouseOver)
            {
                // Mouse is over the component.
                this.HandleMouseOver();
            }
            else
            {
                // Mouse is not over the component.
                this.HandleMouseNotOver();
            }

            // Determine the need to redraw the control.
            m_bHasAnyMouseObjectStateChanged |= (this.m_mouseObjectState != this.m_previousMouseObjectState);

            // Returns true only when the mouse state differs from the state on entry, which
            // signals that a redraw is needed.
            return (this.m_mouseObjectState != this.m_previousMouseObjectState);
        }

        /// <summary>
        /// Resets the legend box rectangles of the series.
        /// </summary>
        internal virtual void SetDefaultLegendBoxColor()
        {
            if (this.m_legendObject != null)
            {
                this.m_legendObject.m_rectangleSymbol = new Rectangle();
                this.m_legendObject.m_rectangleText = new Rectangle();
            }
        }

        #endregion Process mouse events

        /// <summary>
        /// Checks whether the mouse is over the series.
        /// </summary>
        /// <param name="x">mouse position x</param>
        /// <param name="y">mouse position y</param>
        /// <returns>True, if the mouse is over the series.</returns>
        public override bool IsMouseOver(int x, int y)
        {
            if (this.m_localDimensions == null || this.m_localDimensions.m_rectangleInner == null)
            {
                return false;
            }

            // Project ray from the mouse position.
            Ray ray = m_localDimensions.MouseVector2ToRay3D(new Vector2((float)x, (float)y));

            float distance = 0f;
            // The distance is discarded, since only the hit result matters here.
            return this.ProcessRayIntersectionWithBox3DAndReturnDistanceFromCameraEye(x, y, ray, out distance);
        }

        /// <summary>
        /// Tests whether the ray intersects the series and returns the distance from the camera eye.
        /// </summary>
        /// <param name="x">mouse position x</param>
        /// <param name="y">mouse position y</param>
        /// <param name="ray">Ray projected from the mouse position.</param>
        /// <param name="distance">Distance from the camera eye, -1 if no intersection.</param>
        /// <returns>True, if the ray intersects the series.</returns>
        internal virtual bool ProcessRayIntersectionWithBox3DAndReturnDistanceFromCameraEye(int x, int y, Ray ray, out float distance)
        {
            // The base series is never hit, and -1 marks no intersection. Derived series override
            // this with a real test.
            distance = -1f;
            return false;
        }

        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            if (this.Owner != null)
            {
                // The relayer is replaced by this series while the source passes through
                // unchanged. Without an owner the change is dropped.
                this.Owner.ChildPropertyChanged(this, source, flags, param);
            }
        }

        /// <summary>
        /// Sets the owner for the sub nodes belonging to this node.
        /// </summary>
        /// <param name="ownerNode">The owner node.</param>
        /// <returns>Returns true, if parent changed.</returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool chg = base.SetSubNodeOwners(ownerNode);

            // Axes are not serialized, and SetAxes does nothing without an owner, so they are
            // resolved here once the owner is known. base.SetSubNodeOwners must therefore run
            // first. If any one axis is missing, all three are resolved again, then derived axis
            // state is rebuilt and the legend rectangles are cleared.
            if(this.m_xAxis == null || this.m_yAxis == null || this.m_zAxis == null)
            {
                this.SetAxes();
                this.OnAxesAssigned();
                this.SetDefaultLegendBoxColor();
            }
            // m_material is used here without a null check. SetMaterial replaces null with a new
            // material, so it stays set.
            chg |= this.m_material.SetSubNodeOwners(this);

            return chg;
        }

        public override string ToString()
        {
            return "";
        }

        public virtual void InvalidateData()
        {
            // Clears the min/max cache so that the next GetMinMaxValues rescans the data.
            m_bMinMaxCalculated = false;

            ChildPropertyChanged(this, this, 32u, "");
        }

        /// <summary>
        /// Gets the count of data points in data store.
        /// </summary>
        /// <returns>Amount of data points stored in the data store.</returns>
        internal virtual int GetCountOfDataPointsInDataStore()
        {
            return 0;
        }

        /// <summary>
        /// Gets the minimum and maximum Y-values from the series.
        /// </summary>
        /// <returns>True, if values were available. False, if values could not be found.</returns>
        public virtual bool GetMinMaxValues(out PointDouble3D pMin, out PointDouble3D pMax)
        {
            // Returns the cached result of an earlier scan. InvalidateData clears the flag, and
            // the flag is not serialized, so a deserialized series always rescans.
            if (this.m_bMinMaxCalculated)
            {
                pMin = new PointDouble3D(this.m_pMin.X, this.m_pMin.Y, this.m_pMin.Z);
                pMax = new PointDouble3D(this.m_pMax.X, this.m_pMax.Y, this.m_pMax.Z);
                return true;
            }

            // Get number of vertices.
            int count = this.GetCountOfDataPointsInDataStore();
            // With no points, both results are zero and false is returned. The cache flag stays
            // unset, so the next call checks again.
            if (count < 1)
            {
                // No values.
                pMin = new PointDouble3D(0, 0, 0);
                pMax = new PointDouble3D(0, 0, 0);
                return false;
            }


            // These start values let the first point set both ends. Comparisons with NaN are
            // false, so NaN coordinates are skipped; if every X is NaN, minX stays double.MaxValue
            // and maxX stays double.MinValue.
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double minZ = double.MaxValue;

            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double maxZ = double.MinValue;

            // Bar series start their Y range at the base level, so the range always includes it.
            // For example, base level 0 and Y values from 5 to 8 give a Y range from 0 to 8.
            if (this is BarSeries3D)
            {
                minY = (this as BarSeries3D).m_dBaseLevel;
                maxY = (this as BarSeries3D).m_dBaseLevel;
            }

            for (int i = 0; i < count; i++)
            {
                PointDouble3D val = this.GetDataPointAt(i);

                // Update minimums.
                if (val.X < minX) minX = val.X;
                if (val.Y < minY) minY = val.Y;
                if (val.Z < minZ) minZ = val.Z;

                // Update maximums.
                if (maxX < val.X) maxX = (double)val.X;
                if (maxY < val.Y) maxY = (double)val.Y;
                if (maxZ < val.Z) maxZ = (double)val.Z;
            }


            // store the calculated min-max values to the cache
            pMin.X = this.m_pMin.X = minX;
            pMin.Y = this.m_pMin.Y = minY;
            pMin.Z = this.m_pMin.Z = minZ;

            pMax.X = this.m_pMax.X = maxX;
            pMax.Y = this.m_pMax.Y = maxY;
            pMax.Z = this.m_pMax.Z = maxZ;

            pMin = new PointDouble3D(minX, minY, minZ);
            pMax = new PointDouble3D(maxX, maxY, maxZ);
            // The cache stays valid until the next InvalidateData.
            this.m_bMinMaxCalculated = true;
            return true;
        }

        #region Loading and Saving
        /// <summary>
        /// Parses the double from the string using the invariant culture settings.
        /// </summary>
        /// <returns>The parsed value, or NaN if parsing failed.</returns>
        internal double ParseDoubleFromString(string doubleString)
        {
            double returnedValue = double.NaN;
            try
            {
                // Commas become dots first, so "3,5" parses as 3.5 whatever the culture, while
                // "1,234.5" becomes "1.234.5" and gives NaN. Any exception, including one from a
                // null string, a format error or a range error, also leaves NaN.
                doubleString = doubleString.Replace(',', '.');
                returnedValue = double.Parse(doubleString, CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return returnedValue;
        }

        /// <summary>
        /// Parses the double from the string using the specified thousand separator.
        /// </summary>
        /// <returns>The parsed value, or NaN if parsing failed.</returns>
        internal double ParseDoubleFromString(string doubleString, char thousandSeparator)
        {
            double returnedValue = double.NaN;
            try
            {
                // Unless comma is the thousand separator, commas are turned into dots before
                // ParseNumber sees the string, so "2,5" is passed as "2.5". ParseNumber sets the
                // result through its out parameter, so NaN comes back only when an exception is
                // thrown, such as for a null string.
                if (thousandSeparator != ',') doubleString = doubleString.Replace(',', '.');
                ChartTools.ParseNumber(doubleString, thousandSeparator, out returnedValue);
            }
            catch
            {
            }
            return returnedValue;
        }

        internal float ParseFloatFromString(string floatString, char thousandSeparator)
        {
            float returnedValue = float.NaN;
            try
            {
                // Unlike the double overloads, commas are passed through unchanged. NaN is
                // returned only when an exception is thrown.
                ChartTools.ParseNumber(floatString, thousandSeparator, out returnedValue);
            }
            catch
            {
            }
            return returnedValue;
        }

        /// <summary>
        /// Tries to load the series from the Comma section Values format.
        /// </summary>
        /// <param name="fileName">Name of file where to load data to.</param>
        /// <param name="separator">Value separator type.</param>
        /// <returns>Does loading succeed.</returns>
        public virtual bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            return false;
        }

        /// <summary>
        /// Tries to save the series in the Comma section Values format.
        /// </summary>
        /// <param name="fileName">Name of file where to save to.</param>
        /// <param name="separator">Value separator type.</param>
        /// <returns>Does saving succeed.</returns>
        public virtual bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            return false;
        }
        #endregion Loading and Saving
    }
}
