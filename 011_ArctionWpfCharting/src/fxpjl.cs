// Written from its implementor (UiSettingsChartNode): a node told that the settings it uses changed.
internal interface fxpjl
{
    void kxkka(Arction.Wpf.Charting.IUiSettings settings);
}
