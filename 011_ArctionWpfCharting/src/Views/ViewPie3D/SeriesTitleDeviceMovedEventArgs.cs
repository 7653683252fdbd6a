/*
 * Event arguments that carry one pie slice in the Series field.
 */
namespace Arction.Wpf.Charting.Views.ViewPie3D
{
    public class SeriesTitleDeviceMovedEventArgs : ChartEventArgs
    {
        public PieSlice Series;
    }
}
