using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate.Titles
{
    /// <summary>
    /// Polar sector title.
    /// </summary>
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Polar sector title.")]
    [Serializable]
    public class PolarSectorTitle : BorderedFilledTitle
    {
        

        #region Custom variables that needs to be serialized.


        /// <summary>
        /// Starts null and is created by Construct through InitOffset, so SetSubNodeOwners can
        /// dereference it.
        /// </summary>
        internal PointIntXY m_pointOffset = null;
        /// <summary>
        /// Radial offset of title given in percent, where 0 = start of axis and 100 = end of axis.
        /// </summary>
        internal int m_iRadialOffsetPercentage = 50;

        #endregion

        #region Initialization and construction

        /// <summary>
        /// Polar sector title constructor.
        /// </summary>
        public PolarSectorTitle()
            : base()
        {
        }
        /// <summary>
        /// Polar sector title constructor
        /// </summary>
        /// <param name="owner"></param>
        public PolarSectorTitle(IChartNode owner)
            : base(owner)
        {
        }

        protected override void Construct()
        {
            base.Construct();

            // Must follow base.Construct; SetSubNodeOwners uses m_pointOffset without a null
            // check.
            InitOffset();
        }

        void InitOffset()
        {
            m_pointOffset = new PointIntXY(this, 0, 0);
        }

        #endregion

        #region Properties exposed to user.

        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bNeedToRedraw = base.SetSubNodeOwners(ownerNode); ;

            // There is no null guard here; this depends on Construct or the Offset setter having
            // left m_pointOffset set.
            bNeedToRedraw |= m_pointOffset.SetSubNodeOwners(this);

            return bNeedToRedraw;
        }

        /// <summary>
        /// Offset.
        /// </summary>
        [Description("Offset.")]
        public PointIntXY Offset
        {
            get
            {
                return m_pointOffset;
            }
            set
            {
                m_pointOffset = value;
                if (m_pointOffset != null)
                {
                    m_pointOffset.SetSubNodeOwners(this);
                }
                else
                {
                    // Null is replaced with a new zero offset rather than being stored.
                    InitOffset();
                }

                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }
        /// <summary>
        /// Radial offset of title in percent, where 0 = start of axis and 100 = end of axis.
        /// </summary>
        [Description("Radial offset of title as percentage. 0 = axis begin, 100 = axis end.")]
        [DefaultValue(50)]
        public int RadialOffsetPercentage
        {
            get
            {
                return m_iRadialOffsetPercentage;
            }
            set
            {
                m_iRadialOffsetPercentage = value;
                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        #endregion

    }
}
