namespace A
{
    /// <summary>
    /// A point in pixels (written for this build from its use: the series title's absolute point, which nothing in
    /// this build reads): X (A) and Y (C).
    /// </summary>
    internal struct DG
    {
        internal float A;
        internal float C;
    }
}
