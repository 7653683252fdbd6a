namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Wall grid strip.
    /// </summary>
    enum WallGridStrip
    {
        /// <summary>
        /// Both equals 3, numerically Dim1 and Dim2 combined, without a Flags attribute.
        /// </summary>
        None,
        Dim1,
        Dim2,
        Both,
    }
}
