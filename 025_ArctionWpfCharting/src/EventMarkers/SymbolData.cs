// Written from its callers (SeriesEventMarker.SymbolData): a marker's symbol settings as the drawing reads them,
// copied from the marker's symbol style.
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.EventMarkers
{
    internal class SymbolData
    {
        internal bool AntiAliasing = true;
        internal Image BitmapImage;
        internal byte BitmapAlphaLevel = 255;
        internal bool UseImageSize = true;
        internal Color Color1 = Color.White;
        internal Color Color2 = Color.Gray;
        internal Color Color3 = Color.Black;
        internal Color ColorBitmapImageTint = Color.White;
        internal Color ColorBorder = Color.Black;
        internal GradientFillPoint GradientFill = GradientFillPoint.Edge;
        internal Direction LinearGradientDirection = Direction.Down;
        /// <summary>Angle, radians.</summary>
        internal float Angle;
        internal float BodyThickness = 1;
        internal float BorderWidth;
        internal float Height = 5;
        internal float Width = 5;
        internal float WidthTickness = 1;
        internal float HeightTickness = 1;
        internal Shape Shape = Shape.Rectangle;
    }
}
