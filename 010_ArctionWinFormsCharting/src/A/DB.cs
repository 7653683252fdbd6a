namespace A
{
    /// <summary>
    /// The chart elements that get a default font of their own (written for this build from its uses: each name
    /// is passed to EB.C, or to a title's constructor, by one element): axis labels and titles, legend box
    /// categories, series and sector titles, the six city population categories, the map's item names, contour
    /// line labels and the chart's notice text.
    /// </summary>
    internal enum DB
    {
        CB,
        EC,
        GB,
        GC,
        HC,
        IC,
        JC,
        KC,
        LC,
        IB,
        JB,
        MB,
        MC,
        NC,
        OC,
        PC,
        QC,
        SC,
        T,
        U,
        YB,
    }
}
