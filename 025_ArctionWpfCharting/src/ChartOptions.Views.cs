// Written from its callers (the options' own setters and deserialization): the chart that holds the options and
// the step after deserialization.
namespace Arction.Wpf.Charting
{
    public partial class ChartOptions
    {
        /// <summary>The chart the options belong to (null while they are detached).</summary>
        internal LightningChart Parent
        {
            get { return B; }
        }

        // The options keep every setting in serialized fields; nothing else is rebuilt after deserialization.
        private static void RestoreAfterDeserialization(ChartOptions options)
        {
        }
    }
}
