// Written from its callers (the 3D annotations, the 3D pie view's legend layout and the 3D axes create the WinForms
// font on demand under these names).
namespace Arction.Wpf.Charting
{
    public partial class WpfFont
    {
        /// <summary>Creates the WinForms font from the current family, size and style.</summary>
        internal void Make()
        {
            RecreateWinformsFont();
        }

        internal void GeneratePrivateFont()
        {
            RecreateWinformsFont();
        }

        internal void ConstructFontWinforms()
        {
            RecreateWinformsFont();
        }
    }
}
