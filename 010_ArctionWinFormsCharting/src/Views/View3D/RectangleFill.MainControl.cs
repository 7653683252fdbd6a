// Written for this build from its callers: the texture the main control's 3D rectangle drawing
// (LightningChartUltimate.View3DShapesAndLights.cs) makes of a rectangle fill's image (-1: none made yet).
namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class RectangleFill
    {
        [System.NonSerialized]
        internal int J = -1;
    }

    public partial class BitmapFill3D
    {
    }
}
