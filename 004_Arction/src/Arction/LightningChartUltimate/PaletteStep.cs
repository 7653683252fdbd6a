/*
 * Represents one step of a ValueRangePalette: a colour, the step's maximum value and whether its
 * legend label shows. Besides the ChartNode base owner, it keeps a typed owner reference that is
 * not serialized and is refreshed by SetSubNodeOwners, which OnDeserialized calls. Two flags
 * record which constructor made the step, and the property setters report changes through
 * ChildPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Drawing;

using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Palette step.
	/// </summary>
    [Description("Palette step.")]
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class PaletteStep : ChartNode
	{
		/// <summary>
		/// Set only by the internal constructor, from its argument; the public owner-taking
		/// constructors set m_bIsCreatedByUserCode instead.
		/// </summary>
		internal bool m_bIsCreatedByPaletteContructor = false;
		internal bool m_bIsCreatedByUserCode = false;
        internal Color m_color = Color.LightGray;
        internal double m_dMaxValue;
		/// <summary>
		/// A typed view of the owner, recomputed by SetSubNodeOwners because serialization skips
		/// it.
		/// </summary>
		[NonSerialized]
        internal ValueRangePalette owner;

        internal bool m_bShowLegendLabel = true;

        #region Constructor - destructor

        /// <summary>
        /// Constructor.
        /// </summary>
		public PaletteStep(ValueRangePalette owner) : base(owner)
        {
            // Unlike the other owner-taking constructors, this one does not call UYC on the
            // palette.
            this.owner = (ValueRangePalette)owner;
			this.m_bIsCreatedByUserCode = true;
		}

        /// <summary>
        /// Constructor.
        /// </summary>
		public PaletteStep(ValueRangePalette owner, Color color, double value) : base(owner)
        {
			this.m_bIsCreatedByUserCode = true;
			this.owner = (ValueRangePalette)owner;
			// The colour passes through ConversionRoutines.B before it is stored.
			this.m_color = ConversionRoutines.B(color);
			this.m_dMaxValue = value;
			// Calls UYC on the palette once the fields are set, so owner must be non-null here or
			// this line throws NullReferenceException.
			this.owner.UYC();
		}
        
		/// <summary>
		/// Used with created_by_palette_contructor to mark steps that the palette makes; it leaves
		/// m_bIsCreatedByUserCode false.
		/// </summary>
		internal PaletteStep(ValueRangePalette owner, Color color, double maxValue, bool created_by_palette_contructor) : base(owner)
		{
			this.m_bIsCreatedByPaletteContructor = created_by_palette_contructor;
			this.m_color = ConversionRoutines.B(color);
			this.m_dMaxValue = maxValue;
			this.owner = (ValueRangePalette)owner;
			this.owner.UYC();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public PaletteStep()
		{
		}

        /// <summary>
        /// Destructor.
        /// </summary>
        ~PaletteStep()
        {
            Dispose();
        }

        /// <summary>
        /// Dispose object.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Sets owner references for the node object and all its child nodes.
        /// </summary>
        /// <param name="ownerNode">Reference to the owner object.</param>
        /// <returns>True if some owner reference has been changed; otherwise false.</returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bChanged = base.SetSubNodeOwners(ownerNode);

            // Re-reads the typed owner from base member A with an as-cast, so the field becomes
            // null when A is not a ValueRangePalette.
            this.owner = this.A as ValueRangePalette;

            return bChanged;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Called after deserialization.
        /// Sets appropriate owner references.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Recomputes the typed owner from whatever the base call leaves in A.
            SetSubNodeOwners(this);
        }

        #endregion // Serialization

        public override string ToString()
        {
            return "";
        }


        #region Public properties

        /// <summary>
        /// Step color.
        /// </summary>
        [Description("Step color.")]
        [DefaultValue(typeof(Color), "LightGray")]
        public Color Color
        {
            get { return m_color; }
            set
            {
                m_color = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Step maximum value.
        /// </summary>
        [Description("Step maximum value.")]
        [DefaultValue(typeof(double), "0")]
        public double MaxValue
        {
            get { return m_dMaxValue; }
            set
            {
                // The value is stored as given; nothing here checks it against the values of
                // neighbouring steps.
                m_dMaxValue = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Description("Show palette step labels.")]
        [DefaultValue(true)]
        public bool ShowLegendLabel
        {
            get { return m_bShowLegendLabel; }
            set
            {
                m_bShowLegendLabel = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }
        #endregion
        
    }
}
