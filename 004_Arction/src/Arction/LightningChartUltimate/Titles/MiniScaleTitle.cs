/*
 * Holds text settings for a title shown near mini scale axes: an alignment and a distance from the
 * dimension line, on top of BorderedFilledTitle's styling. Construct sets the alignment to Center
 * after the base defaults, and CreateShadow switches the shadow style to Off. Setters store the
 * value and notify through ChildPropertyChanged with the NonMarginAffecting code.
 */
using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate.Titles
{
    /// <summary>
    /// Mini scale title. Shows text near mini scale axes.
    /// </summary>
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Mini scale title. Shows text near mini scale axes.")]
    [Serializable]
    public class MiniScaleTitle : BorderedFilledTitle
    {
        

        #region Custom variables that needs to be serialized.


        /// <summary>
        /// Construct overwrites this with Center.
        /// </summary>
        internal Alignment m_enumAlign = Alignment.Far;
        /// <summary>
        /// Default distance of 10, matching the DefaultValue attribute on Distance.
        /// </summary>
        internal int m_iDistance = 10;

        #endregion

        

        #region Construction and initialization

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public MiniScaleTitle()
            : base()
        {
        }
        /// <summary>
        /// Mini scale title constructor
        /// </summary>
        /// <param name="owner"></param>
        public MiniScaleTitle(IChartNode owner)
            : base(owner)
        {
        }

        protected override void Construct()
        {
            base.Construct();

            // Center is written after base.Construct, replacing the field initializer's value.
            m_enumAlign = Alignment.Center;
        }

        protected override void CreateShadow()
        {
            base.CreateShadow();

            // The base shadow is kept but its style is set to Off.
            m_shadow.m_style = TextShadowStyle.Off;
        }

        #endregion

        

        #region Properties exposed to user.

        /// <summary>
        /// Is title visible or not.
        /// </summary>
        [Browsable(false)]
        [Description("Is title visible or not.")]
        new bool Visible
        {
            // Declared with new and no access modifier, so it is private; it hides the inherited
            // Visible only inside this class, while outside code still reaches the base member.
            get
            {
                return m_bVisible;
            }
            set
            {
                // Writes the inherited m_bVisible field directly.
                m_bVisible = value;

                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        /// <summary>
        /// Alignment.
        /// </summary>
        [Description("Alignment.")]
        [DefaultValue(Alignment.Far)]
        public Alignment Align
        {
            get
            {
                return m_enumAlign;
            }
            set
            {
                // Stored, then reported with the NonMarginAffecting code.
                m_enumAlign = value;

                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        /// <summary>
        /// Label distance from dimension line.
        /// </summary>
        [DefaultValue(10)]
        [Description("Label distance from dimension line.")]
        public int Distance
        {
            get
            {
                return m_iDistance;
            }
            set
            {
                // Any int is accepted, including zero or negative values.
                m_iDistance = value;
                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        #endregion

    }
}
