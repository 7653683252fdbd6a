// Written from its callers (the series' value-range palettes): the steps of a palette, in the form of the
// other node lists of the chart.
using System.Collections.Generic;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
    /// <see cref="PaletteStep"/> collection.
    /// </summary>
    public class PaletteStepObservableCollection : GenericList<PaletteStep>
    {
        public PaletteStepObservableCollection()
            : base()
        {
        }

        public PaletteStepObservableCollection(IList<PaletteStep> list)
            : base(list)
        {
        }

        public PaletteStepObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }
}
