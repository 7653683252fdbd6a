namespace A
{
    /// <summary>
    /// A line series read point by point (written for this build from its uses): the X value (DHC) and Y value
    /// (EHC) at an index and the point count (FHC).
    /// </summary>
    internal interface KI
    {
        double DHC(int index);

        double EHC(int index);

        int FHC();
    }
}
