// Written from its callers (fxpqq, ExtensionsClass.qiqwc): a point style as the GDI renderer reads it.
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class fxpma
    {
        internal fxpma()
        {
        }

        internal fxpma(ColorRD color, GradientFillPoint gradientFill, Shape shape, double width, double height)
        {
            sgent = sgenu = sgenv = sgeod = color;
            sgeob = gradientFill;
            sgeof = shape;
            sgenr = width;
            sgens = height;
        }

        /// <summary>Width and height.</summary>
        internal double sgenr = 5;
        internal double sgens = 5;
        /// <summary>Fill colours 1 to 3 and the border colour.</summary>
        internal ColorRD sgent = ColorRD.White;
        internal ColorRD sgenu = ColorRD.Gray;
        internal ColorRD sgenv = ColorRD.Black;
        internal ColorRD sgeod = ColorRD.Black;
        /// <summary>Angle, degrees.</summary>
        internal double sgenz;
        internal Direction sgeoa = Direction.Down;
        internal GradientFillPoint sgeob = GradientFillPoint.Solid;
        /// <summary>Border width.</summary>
        internal double sgeoc;
        internal Shape sgeof;
        /// <summary>Image of image shapes and its alpha level (0..255).</summary>
        internal IBitmapData sgeog;
        internal int sgeoh = 255;
        /// <summary>Antialiasing.</summary>
        internal bool sgeok = true;
        /// <summary>The image drawn in its own size.</summary>
        internal bool sgeol = true;
        /// <summary>Body thickness of the outline shapes.</summary>
        internal double sgeom = 1;
        /// <summary>Image width and height in pixels.</summary>
        internal int sgeon;
        internal int sgeoo;
    }
}
