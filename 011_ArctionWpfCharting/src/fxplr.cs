// Written from its callers (011's 3D legend box drawing: the 3D legend box layout).
namespace Arction.Wpf.Charting
{
    internal class fxplr : fxplq
    {
        internal bool esaqs;
        internal bool esaqt;
        internal bool esaqu;
        internal bool esaqv;
        internal bool esaqw;
        internal bool esaqq;
    }
}
