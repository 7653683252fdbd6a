// Written from its caller (the options' deserialization): the step after deserialization.
namespace Arction.Wpf.Charting
{
    public partial class ChartOptions
    {
        // The options keep every setting in serialized fields; nothing else is rebuilt after deserialization.
        private static void RestoreAfterDeserialization(ChartOptions options)
        {
            // Every option is a serialized field; nothing is derived from them to build again.
        }
    }
}
