namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): when the chart shows its hints
    /// about critical property settings (ChartOptions.ShowHints).
    /// </summary>
    public enum HintsVisible
    {
        /// <summary>
        /// The hints are always shown.
        /// </summary>
        Always,
    }
}
