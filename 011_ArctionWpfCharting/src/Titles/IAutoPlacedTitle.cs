// Written from its callers (the main control's polygon title handling): a title the label locator places.
namespace Arction.Wpf.Charting.Titles
{
    internal interface IAutoPlacedTitle
    {
    }
}
