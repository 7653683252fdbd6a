/*
 * Empty internal class with only a parameterless constructor and no state.
 */
using System.Windows.Forms;
using System.Drawing.Text;
using Arction.LightningChartUltimate;

namespace Arction.LightningChartUltimate.ChartEditor
{
  internal class ChartEditorTemp
  {
    public ChartEditorTemp()
    {
    }
  }
}
