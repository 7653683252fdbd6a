// Written from its callers (025's 3D legend box drawing: the 3D legend box layout (011's fxplr)).
namespace A
{
    internal class PH
    {
        internal int A;
        internal int C;
        internal int F;
        internal int H;
        internal int I;
        internal int J;
        internal int K;
        internal int L;
        internal int M;
        internal int O;
        internal int NB;
        internal int OB;
        /// <summary>The intensity scale is shown (KC) and the box lists a surface (EC), as the XY layout's
        /// aligner takes them (bools).</summary>
        internal bool EC;
        internal bool KC;
        internal int P;
        internal int T;
        /// <summary>Font of the items (as the XY layout's OH.HB).</summary>
        internal System.Drawing.Font HB;
        internal System.Drawing.Font GB;
        /// <summary>Places of the scale's title (KB), scale (LB) and units (MB) (as OH's).</summary>
        internal Arction.RenderingDefinitions.PointInt KB;
        internal Arction.RenderingDefinitions.PointInt LB;
        internal Arction.RenderingDefinitions.PointInt MB;
        internal bool VB;
        internal bool GC;
        internal bool HC;
        internal bool IC;
        internal bool JC;
    }
}
