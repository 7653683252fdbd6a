// Written for this build from its callers: the array search the main control's axis label drawing
// (LightningChartUltimate.30.cs) calls as AC.
namespace Arction.WinForms.Charting
{
    public static partial class ExtensionsClass
    {
        /// <summary>Whether the array holds the value.</summary>
        internal static bool AC<T>(this T[] array, T value)
        {
            return array != null && System.Array.IndexOf(array, value) >= 0;
        }
    }
}
