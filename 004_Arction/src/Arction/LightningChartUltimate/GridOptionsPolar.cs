/*
 * Adds a line width to the grid options and reports changes through the same ChildPropertyChanged
 * path as the inherited properties.
 */
namespace Arction.LightningChartUltimate {
    using System;
    using System.ComponentModel;

    [Description("Angular grid options.")]
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Serializable]
    public class GridOptionsPolar : GridOptions {
        internal float m_fLineWidth = 1f;

        public GridOptionsPolar() {
        }

        public GridOptionsPolar(IChartNode owner)
            : base(owner) {
        }

        [DefaultValue(1f)]
        [Description("Line width.")]
        public float LineWidth {
            get {
                return this.m_fLineWidth;
            }
            set {
                this.m_fLineWidth = value;
                // A zero or negative width becomes 1E-45f, the smallest positive float, so the
                // stored width stays above zero; NaN fails the comparison and is kept.
                if (this.m_fLineWidth <= 0f) {
                    this.m_fLineWidth = 1E-45f;
                }
                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
    }
}
