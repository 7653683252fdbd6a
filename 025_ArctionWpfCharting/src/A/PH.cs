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
        internal int EC;
        internal int KC;
        internal int P;
        internal int T;
        internal int HB;
        internal System.Drawing.Font GB;
        internal System.Drawing.SizeF KB;
        internal System.Drawing.SizeF LB;
        internal System.Drawing.SizeF MB;
        internal bool VB;
        internal bool GC;
        internal bool HC;
        internal bool IC;
        internal bool JC;
    }
}
