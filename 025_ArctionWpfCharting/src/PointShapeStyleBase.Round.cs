// Written from its callers (the polar and Smith views' clean-up after a frame, which frees what their event markers'
// symbols hold).
namespace Arction.Wpf.Charting
{
    public partial class PointShapeStyleBase<SHAPE>
    {
        /// <summary>The symbol's bitmap textures are released (they are made again when the symbol is drawn).</summary>
        internal void VQD()
        {
            DeleteMipMaps();
        }
    }
}
