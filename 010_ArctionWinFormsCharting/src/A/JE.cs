using Arction.WinForms.Charting;

namespace A
{
    /// <summary>
    /// A node of the chart's object tree, written for this build from its implementers: WEC reports a change
    /// up to the owner (sender, changed item, flags or child index, name), YEC sets the parent and tells whether
    /// it changed, IFC is the chart the node belongs to and HFC its parent node.
    /// </summary>
    internal interface JE : Arction.WinForms.Charting.EventsState
    {
        void WEC(object sender, object item, uint flags, string name);

        bool YEC(JE parent);

        LightningChartUltimate IFC { get; }

        JE HFC { get; }
    }
}
