namespace Arction.Wpf.BindableCharting.Axes
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): how an X axis follows its
    /// ScrollPosition.
    /// </summary>
    public enum XAxisScrollMode
    {
        /// <summary>
        /// The range stays where it is.
        /// </summary>
        None,
        /// <summary>
        /// The range moves so that it ends at the scroll position, keeping its width.
        /// </summary>
        Scrolling,
        /// <summary>
        /// The range stays; new data overwrites the old from the left, a gap running ahead of it.
        /// </summary>
        Sweeping,
        /// <summary>
        /// The range moves when a trigger level is crossed.
        /// </summary>
        Triggering,
    }
}
