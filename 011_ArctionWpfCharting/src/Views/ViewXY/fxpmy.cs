// Written from its callers (the main control's label drawing): a drawn text item handed to the label locator as fixed text.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class fxpmy
    {
        internal BatchTextDrawItem Item;

        internal fxpmy(BatchTextDrawItem item)
        {
            Item = item;
        }
    }
}
