// Written from its callers (TC, ExtensionsClass.TC): a point style as the GDI painter reads it.
using System.Drawing;
using Arction.RenderingDefinitions;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;

namespace A
{
    internal class YH
    {
        internal YH()
        {
        }

        internal YH(Color color, GradientFillPoint gradientFill, Shape shape, float width, float height)
        {
            F = H = I = O = color;
            L = gradientFill;
            P = shape;
            A = width;
            C = height;
        }

        /// <summary>Width and height.</summary>
        internal float A = 5;
        internal float C = 5;
        /// <summary>Fill colours 1 to 3 and the border colour.</summary>
        internal Color F = Color.White;
        internal Color H = Color.Gray;
        internal Color I = Color.Black;
        internal Color O = Color.Black;
        /// <summary>Angle, degrees.</summary>
        internal float J;
        internal Direction K = Direction.Down;
        internal GradientFillPoint L = GradientFillPoint.Solid;
        /// <summary>Border width.</summary>
        internal float M;
        internal Shape P;
        /// <summary>Image of image shapes, its alpha level (0..255) and tint.</summary>
        internal Image Q;
        internal int T = 255;
        internal Color U = Color.White;
        /// <summary>Antialiasing.</summary>
        internal bool V = true;
        /// <summary>The image drawn in its own size.</summary>
        internal bool AB = true;
        /// <summary>Body thickness of the outline shapes.</summary>
        internal float BB = 1;
        /// <summary>Image width and height in pixels.</summary>
        internal int CB;
        internal int DB;

        // 025's event marker drawing reads the style under these names.
        internal int m_iWidth { get { return (int)A; } set { A = value; } }
        internal int m_iHeight { get { return (int)C; } set { C = value; } }
        internal Color m_color1 { get { return F; } set { F = value; } }
        internal Color m_color2 { get { return H; } set { H = value; } }
        internal Color m_color3 { get { return I; } set { I = value; } }
        internal Color m_colorOutline { get { return O; } set { O = value; } }
        internal Color m_colorBitmapTint { get { return U; } set { U = value; } }
        // The flag tip offset takes the body thickness and the hit rectangle's padding the border width, as 010's twin of
        // that drawing (DrawEventMarker: lineWidth = BB, padding M) and 012's (constant 1, border width) do.
        internal float m_fOutlineWidth { get { return BB; } set { BB = value; } }
        internal float m_fOutlineBrushWidth { get { return M; } set { M = value; } }
        internal Shape m_shape { get { return P; } set { P = value; } }
        internal Image m_bitmap { get { return Q; } set { Q = value; } }
        /// <summary>The image's alpha level as the texture is made with it.</summary>
        internal int m_TextureFormat { get { return T; } set { T = value; } }
        internal bool m_bAntiAlias { get { return V; } set { V = value; } }
    }
}
