using System.Windows.Controls;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Views
{
    /// <summary>
    /// Written for this build from its callers (the class is not in the source): the tab of one module page,
    /// named by PageName. The page's own layout is not in the source.
    /// </summary>
    public class MainTab : UserControl
    {
        public string PageName { get; set; }
    }
}
