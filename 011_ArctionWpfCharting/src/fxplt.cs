// Written from its callers (011's polar legend box drawing: the polar legend box layout).
namespace Arction.Wpf.Charting
{
    internal class fxplt : fxplq
    {
        internal bool esaqs;
        internal bool esaqx;
        internal bool esaqy;
        internal bool esaqz;
        internal bool esara;
    }
}
