using System.Drawing;
using Arction.RenderingDefinitions;

namespace A
{
    /// <summary>
    /// The settings of a point shape symbol taken for drawing (written for this build from its uses): width (A),
    /// height (C), the three fill colors (F, H, I), angle (J), gradient direction (K) and fill (L), border width
    /// (M) and color (O), shape (P), bitmap image (Q), its alpha (T), tint (U) and whether its size is used (V),
    /// antialiasing (AB), body thickness (BB) and the two extra sizes (CB, DB).
    /// </summary>
    internal class IE
    {
        internal float A;
        internal float C;
        internal Color F;
        internal Color H;
        internal Color I;
        internal float J;
        internal Arction.WinForms.Charting.Direction K;
        internal GradientFillPoint L;
        internal float M;
        internal Color O;
        internal Shape P;
        internal Image Q;
        internal byte T;
        internal Color U;
        internal bool V;
        internal bool AB;
        internal float BB;
        internal float CB;
        internal float DB;

        internal IE()
        {
        }

        /// <summary>A one-colour symbol (the line arrows' circle and square tips): the colour fills and borders it.</summary>
        internal IE(Color color, GradientFillPoint fill, Shape shape, float width, float height)
        {
            F = color;
            H = color;
            I = color;
            O = color;
            L = fill;
            P = shape;
            A = width;
            C = height;
        }
    }
}
