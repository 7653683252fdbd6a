namespace A
{
    /// <summary>
    /// The mapping of one part of an X axis (written for this build from its uses): pixels per value (I) and the
    /// label formats of the part (C the number format, F the time format).
    /// </summary>
    internal partial class EE
    {
        internal double I;
        internal string C;
        internal string F;

        /// <summary>Pixels per value (I) as the series read it.</summary>
        internal double PixelsPerUnit
        {
            get { return I; }
        }

        internal double PixelsPerValue
        {
            get { return I; }
        }

        internal EE O()
        {
            return (EE)MemberwiseClone();
        }
    }
}
