namespace Arction.WinForms.Charting
{
    /// <summary>
    /// How a line is built for rendering (ChartTools.GetLineTessellation), written for this build from that
    /// caller: the kind of primitive and the triangle vertices each segment takes.
    /// </summary>
    internal struct LineTessellation
    {
        internal int PrimitiveKind;
        internal int VerticesPerSegment;
    }
}
