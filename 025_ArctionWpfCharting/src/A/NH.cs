// Written from its callers (025's Smith legend box drawing: the Smith legend box layout).
namespace A
{
    internal partial class NH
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
        internal int CB;
        internal System.Drawing.Font HB;
    }
}
