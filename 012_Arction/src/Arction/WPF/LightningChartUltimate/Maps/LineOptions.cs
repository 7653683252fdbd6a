namespace Arction.Wpf.Charting.Maps
{
    using Arction.Wpf.Charting;
    using Arction.Wpf.Charting.TypeConverters;
    using Arction.Wpf.Charting.Views.ViewXY;

    using System;
    using System.ComponentModel;
    using System.Windows;


    /// <summary>
    /// Line Options.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Line Options.")]
    public class LineOptions : ChartNode
    {
        #region members

        /// <summary>
        /// Kept alongside the dependency property so the change callbacks can compare against the
        /// stored instance and return early when the same object is set again.
        /// </summary>
        internal LineStyle m_lineStyle;

        /// <summary>
        /// <see cref="Map"/> data name style. At the moment it is only used for line options name style. <para/>
        /// </summary>
        internal MapItemTitle m_itemNameTextStyle;

        #endregion

        #region public members

        /// <summary>
        /// Gets or sets line style. This is a dependency property.
        /// </summary>
        [Description("Gets or sets line style. This is a dependency property.")]
        public LineStyle LineStyle
        {
            get
            {
                return (LineStyle)base.GetValue(LineStyleProperty);
            }

            set
            {
                base.SetValue(LineStyleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets label style. This is a dependency property.
        /// </summary>
        [Description("Gets or sets label style. This is a dependency property.")]
        public MapItemTitle LabelStyle
        {
            get
            {
                return (MapItemTitle)base.GetValue(LabelStyleProperty);
            }

            set
            {
                base.SetValue(LabelStyleProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="LineStyle"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LineStyleProperty = DependencyProperty.Register("LineStyle", typeof(LineStyle), typeof(LineOptions), new PropertyMetadata(null, new PropertyChangedCallback(LineStyleChanged)));

        /// <summary>
        /// Identifies the <see cref="LabelStyle"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelStyleProperty = DependencyProperty.Register("LabelStyle", typeof(MapItemTitle), typeof(LineOptions), new PropertyMetadata(null, new PropertyChangedCallback(LabelStyleChanged)));

        #endregion

        #region private functions
        /// <summary>
        /// Null is never kept: a null value is replaced by a fresh default, which is pushed back
        /// into the dependency property.
        /// </summary>
        private void InternalSetLineStyle(LineStyle value)
        {
            this.m_lineStyle = value;

            if (this.m_lineStyle != null)
            {
                // The new style has to learn this node as its owner so its own changes reach this
                // node and the chart.
                this.m_lineStyle.SetSubNodeOwners(this);
            }
            else
            {
                this.ConstructLineStyle();
            }
        }

        /// <summary>
        /// Same null-to-default rule as InternalSetLineStyle, for the label style.
        /// </summary>
        private void InternalSetLabelStyle(MapItemTitle value)
        {
            this.m_itemNameTextStyle = value;

            if (this.m_itemNameTextStyle != null)
            {
                this.m_itemNameTextStyle.SetSubNodeOwners(this);
            }
            else
            {
                this.ConstructLabelStyle();
            }
        }

        /// <summary>
        /// Runs in both constructors so the two styles exist before any property read.
        /// </summary>
        protected virtual void Construct()
        {
            this.ConstructLineStyle();
            this.ConstructLabelStyle();
        }

        private void ConstructLineStyle()
        {
            this.m_lineStyle = new LineStyle(this);
            // SetCurrentValue keeps any binding on the property and triggers LineStyleChanged,
            // which returns early because the field already holds the same instance.
            this.SetCurrentValue(LineStyleProperty, this.m_lineStyle);
        }

        private void ConstructLabelStyle()
        {
            this.m_itemNameTextStyle = new MapItemTitle(this);
            this.SetCurrentValue(LabelStyleProperty, this.m_itemNameTextStyle);
        }
        #endregion

        /// <summary>
        /// Construct new <see cref="LineOptions"/> instance. This constructor is required with XAML usage.
        /// </summary>
        public LineOptions()
        {
            this.Construct();
        }

        /// <summary>
        /// Construct new <see cref="LineOptions"/> instance.
        /// </summary>
        public LineOptions(Map owner) :
            base(owner)
        {
            this.Construct();
        }

        ///<summary>Returns string to be used in text inspector etc.</summary>
        public override string ToString()
        {
            // Empty so the property inspector shows no text for this node.
            return "";
        }

        ///<summary>Sets the subnode owners.</summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Styles can still be null after deserialization, since the constructors may not run,
            // so they are created here before owners are assigned.
            bool bChanged = base.SetSubNodeOwners(ownerNode);

            if (this.m_lineStyle == null)
            {
                this.m_lineStyle = new LineStyle(this);
            }

            if (this.m_itemNameTextStyle == null)
            {
                this.m_itemNameTextStyle = new MapItemTitle(this);
            }

            // Tell children their owner.
            bChanged |= this.m_lineStyle.SetSubNodeOwners(this);
            // Uses |= so that if either child reports a change, the whole call reports it.
            bChanged |= this.m_itemNameTextStyle.SetSubNodeOwners(this);

            return bChanged;
        }

        internal static void LineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LineOptions shape = (LineOptions)d;
            LineStyle value = (LineStyle)e.NewValue;
            // Stops the loop that ConstructLineStyle would otherwise start through
            // SetCurrentValue.
            if (shape.m_lineStyle == value)
            {
                return;
            }

            shape.InternalSetLineStyle(value);
            // A change of style object counts as a data update for the chart.
            shape.NotifyDependencyPropertyChanged((uint)InvalidateFlags.UpdateData);
        }

        internal static void LabelStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LineOptions shape = (LineOptions)d;
            MapItemTitle value = (MapItemTitle)e.NewValue;
            if (shape.m_itemNameTextStyle == value)
            {
                return;
            }

            shape.InternalSetLabelStyle(value);
            shape.NotifyDependencyPropertyChanged((uint)InvalidateFlags.UpdateData);
        }

        /// <summary>
        /// Notify that dependency property has been changed.<para/>
        /// This can be called from WPF dependency property value changed handler and renders the chart. <para/>
        /// </summary>
        /// <param name="invalidateFlags"></param>
        internal void NotifyDependencyPropertyChanged(uint invalidateFlags)
        {
            // Does nothing when the node is not yet attached to a chart.
            LightningChart lightningChart = ChartNode.GetLightningChartUltimate(this);

            if (lightningChart != null)
            {
                lock (lightningChart.m_objectInvalidate)
                {
                    // Raising the counter first lets invalidations raised by the child change run
                    // at once instead of being queued after this render.
                    lightningChart.m_nInvalidateEnabled++;
                }

                this.ChildPropertyChanged(this, this, invalidateFlags, "");

                // m_nInvalidateEnabled is priorly increased,
                // otherwise following Invalidates would be queued to be called after this rendering event.
                lock (lightningChart.m_objectInvalidate)
                {
                    lightningChart.m_nInvalidateEnabled--;
                }

                // Read without the lock; the visual is redrawn only when no other update holds the
                // counter above zero.
                if (lightningChart.m_nInvalidateEnabled == 0)
                {
                    lightningChart.InvalidateVisual();
                }
            }
        }
        /// <summary>
        /// Creates a modifiable clone of this <see cref="LineOptions"/>, making deep copies of this object's values.
        /// </summary>
        /// <returns>A modifiable clone of the current object.</returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable needs this to clone; the parameterless constructor already builds default
            // styles.
            return new LineOptions();
        }
    }
}
