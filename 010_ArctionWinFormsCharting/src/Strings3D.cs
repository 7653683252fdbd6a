namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Accessor of the 3D view's message texts (written for this build from its caller, LightningChartUltimate.Annotations3DAndWalls.cs).
    /// The texts are not part of the source: they read as null, as the chart's other string tables.
    /// </summary>
    internal static class Strings3D
    {
        internal static string DrawingOfAnn3DIsNot3DViewMessage { get { return null; } }
    }
}
