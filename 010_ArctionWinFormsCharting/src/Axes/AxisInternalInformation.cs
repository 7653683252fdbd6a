// Written for this build from its caller (AxisPolarBase.CoreData): no file of the tree declares it.
namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// Tick settings of a round axis as the polar axis gives them.
    /// </summary>
    internal class AxisInternalInformation
    {
        public bool TickMarkEnabled;
        public float WidthInPixels;
        public int ColorARGB;
        public int TickLengthInPixels;
        public float PaddingPixels;
        public bool tickMarkOutward;
        public Arction.RenderingDefinitions.Alignment TicksAlignment;
    }
}
