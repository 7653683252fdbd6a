global using NeticMethodOptimizer = Arction.Wpf.Charting.fxplq;

// Written from its callers (011's legend box drawing; 011 also names it NeticMethodOptimizer: the layout of a legend box: its place and size, row and column counts, cell sizes, the largest check box, band and text, and what it shows). The
// fonts (esapr, esaps) and the scale's title, scale and units places (esapv, esapw, esapx) are typed by the drawing
// steps they are handed to (dmxcv, dmxcu).
namespace Arction.Wpf.Charting
{
    internal partial class fxplq
    {
        internal int esaow;
        internal int esaox;
        internal int esaoy;
        internal int esaoz;
        internal int esapa;
        internal int esapb;
        internal int esapc;
        internal int esapd;
        internal int esape;
        internal int esapf;
        internal int esapg;
        internal int esaph;
        internal int esapi;
        internal Arction.RenderingDefinitions.SharedFont esapr;
        internal Arction.RenderingDefinitions.SharedFont esaps;
        internal Arction.RenderingDefinitions.PointInt esapv;
        internal Arction.RenderingDefinitions.PointInt esapw;
        internal Arction.RenderingDefinitions.PointInt esapx;
        internal int esapy;
        internal int esapz;
        internal bool esaqc;
        internal bool esaqd;
        internal bool esaqe;
        internal bool esaqf;
        internal bool esaqg;
        internal bool esaqh;
        internal bool esaqi;
        internal bool esaqj;
        internal bool esaqk;
        internal bool esaql;
        internal bool esaqm;
        internal bool esaqn;
        internal bool esaqo;
        internal bool esaqp;
        internal bool esaqr;
    }
}
