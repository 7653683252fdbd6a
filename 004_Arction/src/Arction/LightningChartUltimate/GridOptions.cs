/*
 * Describes how a chart grid's lines are drawn: visibility, color, line pattern and pattern scale.
 * Every property setter stores the value and then calls ChildPropertyChanged, which passes the
 * change on to A when A is set. Before forwarding, it sets YG when A is an AxisPolarBase. After
 * deserialization, the grid resets the owner links of its sub-nodes.
 */
namespace Arction.LightningChartUltimate {
    using A;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;

    [Serializable]
    [Description("Grid options.")]
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    public class GridOptions : ChartNode, SE {
        /// <summary>
        /// These initial values match the DefaultValue attributes on the properties below.
        /// </summary>
        internal bool m_bVisible = true;
        internal Color m_color = Color.Black;
        internal LinePattern m_enumPattern = LinePattern.Solid;
        internal int m_iPatternScale = 1;

        public GridOptions() {
        }

        /// <summary>
        /// A grid created with an owner starts black, as the parameterless constructor also
        /// keeps.
        /// </summary>
        public GridOptions(IChartNode owner)
            : base(owner) {
            this.m_color = Color.Black;
        }

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context) {
            // Re-links sub-nodes to this grid once deserialization has completed.
            this.SetSubNodeOwners(this);
        }

        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param) {
            // When A is null the change is not forwarded anywhere.
            if (this.A != null) {
                if (this.A is Arction.LightningChartUltimate.Axes.AxisPolarBase) {
                    ((this.A as Arction.LightningChartUltimate.Axes.AxisPolarBase)).YG = true;
                }
                this.A.ChildPropertyChanged(this, source, flags, param);
            }
        }

        public override string ToString() {
            // Returns an empty string rather than the type name.
            return "";
        }

        [Description("Is grid visible or not.")]
        [DefaultValue(true)]
        public bool Visible {
            get {
                return this.m_bVisible;
            }
            set {
                // Setters notify even when the value is unchanged, always with flags 0 and an
                // empty parameter.
                this.m_bVisible = value;
                this.ChildPropertyChanged(this, this, 0, "");
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Description("Line color.")]
        [DefaultValue(typeof(Color), "Black")]
        public Color Color {
            get {
                return this.m_color;
            }
            set {
                this.m_color = value;
                this.ChildPropertyChanged(this, this, 0, "");
            }
        }

        [DefaultValue(LinePattern.Solid)]
        [Description("Line pattern.")]
        public LinePattern Pattern {
            get {
                return this.m_enumPattern;
            }
            set {
                this.m_enumPattern = value;
                this.ChildPropertyChanged(this, this, 0, "");
            }
        }

        [DefaultValue(1)]
        [Description("Pattern scale.")]
        public int PatternScale {
            get {
                return this.m_iPatternScale;
            }
            set {
                this.m_iPatternScale = value;
                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
    }
}
