// Written from its callers (the GDI draw data's disposal, Internal/TranslatedDrawData.cs): the painter's step before a
// draw data's pen and brush are released. The painter keeps nothing per draw data, so there is nothing to let go.
namespace A
{
    internal partial class TC
    {
        internal static void PB(Arction.Wpf.Charting.Internal.TranslatedDrawData drawData)
        {
            // The painter keeps nothing per draw data; the draw data releases its own pen and brush.
        }
    }
}
