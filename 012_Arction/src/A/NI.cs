/*
 * A node whose four margins are stored as entries of the inherited B collection under fixed keys;
 * its M returns a fixed string.
 */
namespace A
{
    using System;

    internal class NI : HB
    {
        #region Public methods.

        /// <summary>
        /// Constructor.
        /// </summary>
        public NI() : base()
        {
        }

        /// <summary>
        /// Constructor overload.
        /// </summary>
        /// <param name="leftMargin">Left margin.</param>
        /// <param name="topMargin">Top margin.</param>
        /// <param name="rightMargin">Right margin.</param>
        /// <param name="bottomMargin">Bottom margin.</param>
        public NI(ED leftMargin, ED topMargin, ED rightMargin, ED bottomMargin)
            : base()
        {
            // Assigning through the properties puts each margin into B, where the getters read it
            // back.
            this.FC = leftMargin;
            this.GC = topMargin;
            this.HC = rightMargin;
            this.IC = bottomMargin;
        }

        #endregion

        #region Public properties.

        public override string M
        {
            get { return DK.B(33099); }
        }

        public ED FC
        {
            // Reads through the inherited ReadEdAttribute. OI uses the same four keys for its
            // margins.
            get { return ReadEdAttribute(DK.B(55335)); }
            set { B[DK.B(55335)] = value; }
        }

        public ED GC
        {
            get { return ReadEdAttribute(DK.B(55340)); }
            set { B[DK.B(55340)] = value; }
        }

        public ED HC
        {
            get { return ReadEdAttribute(DK.B(55345)); }
            set { B[DK.B(55345)] = value; }
        }

        public ED IC
        {
            get { return ReadEdAttribute(DK.B(55350)); }
            set { B[DK.B(55350)] = value; }
        }

        #endregion
    }
}
