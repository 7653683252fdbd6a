// Written from its callers (011's legend box layout in nhven and the main control's legend drawing): the layout of
// one XY legend box, made afresh for each layout pass and filled by it (sizes, counts, places, flags).
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting
{
    internal class nhvds
    {
        // Sizes, counts and places the layout pass works out, the series and intensity scales listed, the fonts.
        internal int djgrp;
        internal int djgrq;
        internal int djgrr;
        internal int djgrs;
        internal int djgrt;
        internal int djgru;
        internal int djgrv;
        internal int djgrw;
        internal int djgrx;
        internal int djgry;
        internal int djgrz;
        internal int djgsb;
        internal int djgsj;
        internal PointInt djgso;
        internal PointInt djgsp;
        internal PointInt djgsq;
        internal IList<SeriesBaseXY> djgst;
        internal List<object> djgsu;
        internal SharedFont djgsk;
        internal SharedFont djgsl;

        // Series kinds present in the box (a category title each when the box is categorised by series type).
        internal bool djgsv;
        internal bool djgsw;
        internal bool djgsx;
        internal bool djgsy;
        internal bool djgsz;
        internal bool djgta;
        internal bool djgtb;
        internal bool djgtc;
        internal bool djgtd;
        internal bool djgte;
        internal bool djgtf;
        internal bool djgtg;
        internal bool djgth;
        internal bool djgti;
        internal bool djgtk;

        internal nhvds(LegendBoxXY box, System.Delegate measureText, float scale)
        {
        }
    }
}
