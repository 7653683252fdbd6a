// Written from its callers (025's polar legend box drawing: the polar legend box layout (011's fxplt)).
namespace A
{
    internal class QH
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
    }
}
