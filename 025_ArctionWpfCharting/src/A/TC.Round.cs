// Written from its callers (the map's legend box draws its texture and texts on the GDI export's graphics).
namespace A
{
    internal partial class TC
    {
        internal System.Drawing.Graphics Graphics
        {
            get { return myGraphics; }
        }
    }
}
