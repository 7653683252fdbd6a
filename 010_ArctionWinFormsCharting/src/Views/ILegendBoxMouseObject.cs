// Written for this build from its callers (the polar sectors, the round series): the entry objects a legend box
// item gives, under the interface names those classes implement.
namespace Arction.WinForms.Charting.Views
{
    internal interface ILegendBoxMouseObject
    {
        LegendBoxMouseObject GetAsLegendBoxMouseObject();
    }

    internal interface ILegendBoxItemSourceB
    {
        LegendBoxMouseObject GetLegendBoxMouseObject();
    }
}
