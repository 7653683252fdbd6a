// Written from its implementor (UiSettingsChartNode): an object that holds draw data and frees them on request.
namespace Arction.Wpf.Charting
{
    internal interface IDDContainer
    {
        void FreeDrawData();
    }
}
