// Written for this build from its callers (the chart's polar axis title drawing): the measured size of the title's
// text, kept until the text or the font changes (Empty until measured).
namespace Arction.WinForms.Charting.Titles
{
    public partial class RoundAxisTitle
    {
        internal System.Drawing.Rectangle m_rectCalculatedSize;
    }
}
