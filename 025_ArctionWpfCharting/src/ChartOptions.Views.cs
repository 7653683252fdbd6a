// Written from its callers (the options' own setters and deserialization): the chart that holds the options and
// the step after deserialization.
namespace Arction.Wpf.Charting
{
    public partial class ChartOptions
    {

        // The options keep every setting in serialized fields; nothing else is rebuilt after deserialization.
        private static void RestoreAfterDeserialization(ChartOptions options)
        {
        }
    }
}
