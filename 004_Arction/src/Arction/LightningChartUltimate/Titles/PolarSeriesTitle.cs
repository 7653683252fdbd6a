/*
 * Holds settings for a polar series title and adds only an offset point to BorderedFilledTitle's
 * text styling. Construct creates a (0,0) offset owned by this title. The Offset setter stores a
 * given point or recreates a zero one for null. SetSubNodeOwners re-parents the offset here while
 * combining its redraw flag with the base result.
 */
using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate.Titles
{
    /// <summary>
    /// Polar axis title.
    /// </summary>
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Polar axis title.")]
    [Serializable]
    public class PolarSeriesTitle : BorderedFilledTitle
    {
        

        #region Custom variables that needs to be serialized.


        /// <summary>
        /// Null until Construct calls InitOffset.
        /// </summary>
        internal PointIntXY m_pointOffset = null;

        #endregion

        #region Initialization and construction

        /// <summary>
        /// Polar series title class constructor.
        /// </summary>
        public PolarSeriesTitle()
            : base()
        {
        }
        /// <summary>
        /// Polar series title constructor.
        /// </summary>
        /// <param name="owner"></param>
        public PolarSeriesTitle(IChartNode owner)
            : base(owner)
        {
        }

        protected override void Construct()
        {
            // Base defaults come first, then the offset is created.
            base.Construct();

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
            // The base result is ORed with the offset's, so a redraw is requested if either one
            // reports a change.
            bool bNeedToRedraw = base.SetSubNodeOwners(ownerNode); ;

            // Relies on m_pointOffset already existing; Construct and the Offset setter both
            // ensure that.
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
                // The caller's point is stored by reference and re-parented below.
                m_pointOffset = value;
                if (m_pointOffset != null)
                {
                    m_pointOffset.SetSubNodeOwners(this);
                }
                else
                {
                    // Assigning null gives a fresh (0,0) offset instead of an empty field.
                    InitOffset();
                }

                // Reported with the NonMarginAffecting code after the offset is in place.
                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        #endregion

    }
}
