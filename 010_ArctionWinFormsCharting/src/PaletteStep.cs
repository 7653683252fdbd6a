/*
 * Holds one palette step, a color and the upper value it applies up to, as a chart node owned by a
 * ValueRangePalette. Each constructor records the owner in m_palette and marks how the step was
 * made: the public owner constructors set m_bIsCreatedByUserCode, and the internal one takes
 * createdByPaletteConstructor from its caller. Both constructors that take a color and value pass
 * the color through ConversionRoutines.C and then call the owner's RFD. Property setters store the
 * new value and then call WEC. The owner reference is not serialized, and YEC sets it again from
 * M.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Arction.WinForms.Charting.Axes;
using A;
using Arction.WinForms.Charting.TypeConverters;


namespace Arction.WinForms.Charting
{
    [Serializable]
    [Description("Palette step.")]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    public class PaletteStep : ChartNode
    {
        /// <summary>
        /// Reference to parent ValueRangePalette
        /// </summary>
        [NonSerialized()]
        internal ValueRangePalette m_palette;
        /// <summary>
        /// If this step was created by ValueRangePalette constructor.
        /// </summary>
        internal bool m_bIsCreatedByPaletteContructor = false;
        /// <summary>
        /// If this was created by user code.
        /// </summary>
        internal bool m_bIsCreatedByUserCode = false;
        /// <summary>
        /// These defaults match the DefaultValue attributes on Color, MaxValue and ShowLegendLabel
        /// (LightGray, 0.0, true), so a designer treats unchanged values as defaults; change each
        /// pair together.
        /// </summary>
        internal Color m_color = Color.LightGray;
        internal double m_dMaxValue = 0.0;
        internal bool m_bShowLegendLabel = true;

        #region Public PaletteStep(ValueRangePalette owner)
        /// <summary>
        /// Creates PaletteStep instance.
        /// </summary>
        /// <param name="owner">Palette component, which is owner to this step.</param>
        public PaletteStep(ValueRangePalette owner)
            : base(owner)
        {
            // This constructor keeps the default color and a max value of 0. Unlike the
            // constructors that take a color and value, it does not call the owner's RFD.
            m_palette = owner;
            m_bIsCreatedByUserCode = true;
        }
        #endregion
        #region Public PaletteStep(ValueRangePalette owner, Color color, double value)
        /// <summary>
        /// Creates PaletteStep instance.
        /// </summary>
        /// <param name="owner">Palette component, which is owner to this step.</param>
        /// <param name="color">Step color.</param>
        /// <param name="value">Maximum value, up to this value, this color will be used.</param>
        public PaletteStep(ValueRangePalette owner, Color color, double value)
            : base(owner)
        {
            m_bIsCreatedByUserCode = true;
            m_palette = owner;
            // The color is passed through ConversionRoutines.C before it is stored; the Color
            // property setter stores its value without that call.
            this.m_color = ConversionRoutines.C(color);
            this.m_dMaxValue = value;
            // RFD runs last, after m_palette, color and value are set. It is called on owner, so a
            // null owner throws NullReferenceException here.
            this.m_palette.RFD();
        }
        #endregion

        #region Internal PaletteStep(ValueRangePalette owner, Color color, double value, bool createdByPaletteConstructor)
        /// <summary>
        /// On this internal route the flag comes from the caller and m_bIsCreatedByUserCode stays
        /// false, whereas both public owner constructors set it to true.
        /// </summary>
        internal PaletteStep(ValueRangePalette owner, Color color, double value, bool createdByPaletteConstructor)
            : base(owner)
        {
            this.m_bIsCreatedByPaletteContructor = createdByPaletteConstructor;
            this.m_color = ConversionRoutines.C(color);
            this.m_dMaxValue = value;
            this.m_palette = owner;
            this.m_palette.RFD();
        }
        #endregion
        #region Regular PaletteStep() constructor
        /// <summary>
        /// Creates PaletteStep instance.
        /// </summary>
        public PaletteStep()
        {
        }
        #endregion

        #region Properties
        #region Public Color Color {get;set;}
        [Description("Step color.")]
        [DefaultValue(typeof(Color), "LightGray")]
        public Color Color
        {
            get
            {
                return this.m_color;
            }
            set
            {
                this.m_color = value;
                // Each setter stores the value first and then calls WEC with this node as both
                // arguments, so the call runs after the field holds the new value.
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion
        #region Public double MaxValue {get;set;}
        [Description("Step maximum value.")]
        [DefaultValue(typeof(double), "0.0")]
        public double MaxValue
        {
            get
            {
                return this.m_dMaxValue;
            }
            set
            {
                // The value is stored with no range check, so any double, including a negative
                // one, is accepted.
                this.m_dMaxValue = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion
        #region Public bool ShowLegendLabel {get;set;}
        /// <summary>
        /// True if palette step's Legend Label is visible on the chart, false otherwise.
        /// </summary>
        [DefaultValue(true)]
        [Description("Show palette step labels.")]
        public bool ShowLegendLabel
        {
            get
            {
                return this.m_bShowLegendLabel;
            }
            set
            {
                this.m_bShowLegendLabel = value;
                this.WEC(this, this, 0u, "");
            }
        
        }
        #endregion
        #endregion

        #region Public override void Dispose( bool disposing )
        protected override void Dispose(bool disposing)
        {
            // The owner reference is cleared before the base cleanup runs; YEC can set it again
            // from M.
            m_palette = null;

            base.Dispose(disposing);
        }
        #endregion
        #region internal override bool YEC(JE node)
        internal override bool YEC(JE node)
        {
            bool z = base.YEC(node);
            // m_palette is refreshed after the base call. The as cast gives null when M is not a
            // ValueRangePalette, and the base result is returned unchanged.
            this.m_palette = (this.M as ValueRangePalette);
            return z;
        }
        #endregion
        #region OnDeserialized
        /// <summary>
        /// Nothing is restored here: m_palette is NonSerialized, so it stays null after
        /// deserialization until YEC runs.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
        }
        #endregion
        #region Public override string ToString() 
        public override string ToString()
        {
            return "";
        } 
        #endregion
    }
}
