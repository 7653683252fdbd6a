// Written for this build from its caller (the automatic title placement): the line's drawn rectangle under the
// name the placement reads it by.
namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class ConstantLine
    {
        internal System.Drawing.Rectangle m_rectLine
        {
            get { return NDB; }
        }
    }
}
