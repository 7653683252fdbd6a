using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// The scale segments of an X axis (written for this build from its uses): the stretches between its scale
    /// breaks in the main part (A) and in the sweeping part (C), the mapping of each part (F, H); O copies it
    /// (a nib drag keeps the copy of its start).
    /// </summary>
    internal class DE
    {
        internal List<FE> A = new List<FE>();
        internal List<FE> C = new List<FE>();
        internal EE F = new EE();
        internal EE H = new EE();

        /// <summary>The stretches of the main part and their scale as the series read them (the X axis' sub axes).</summary>
        internal List<FE> SubAxes
        {
            get { return A; }
        }

        internal EE Scaling
        {
            get { return F; }
        }

        internal EE Scale
        {
            get { return F; }
        }

        internal DE O()
        {
            DE copy = new DE();
            copy.A = new List<FE>(A);
            copy.C = new List<FE>(C);
            copy.F = F.O();
            copy.H = H.O();
            return copy;
        }
    }
}
