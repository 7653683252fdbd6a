// Written from its caller (UiSettingsChartNode): settings shared by chart nodes; a node registers while it uses
// them (rdxyr) and leaves when it changes to other settings (rdxys).
namespace Arction.Wpf.Charting
{
    internal interface IUiSettings
    {
        void rdxyr(fxpjl node);

        void rdxys(fxpjl node);
    }
}
