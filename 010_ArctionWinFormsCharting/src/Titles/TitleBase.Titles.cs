// Written for this build from its callers (the render options' reset of the titles): the title's measured rectangle
// under that caller's name; emptied, the title is measured again.
using System.Drawing;

namespace Arction.WinForms.Charting.Titles
{
    public partial class TitleBase
    {
    }
}
