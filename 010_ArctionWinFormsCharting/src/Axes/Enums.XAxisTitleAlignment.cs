// Enums of the chart that the tree uses and declares nowhere, written for this build from their uses: one member
// per name the code uses, in the order the code first uses them (None/Off first where used, the default).
namespace Arction.WinForms.Charting.Axes
{
    public enum XAxisTitleAlignmentVertical
    {
        Top,
        Center,
        Bottom,
    }
}
