using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Arction.RenderingDefinitions;

namespace A
{
    // Written for this build from their callers (the types are in no part of the tree): the chart's internal
    // helpers whose names are obfuscated; the names are kept.

    /// <summary>
    /// A series whose points can be coloured one by one: ZGC is the colour of the point style that the points'
    /// own colours replace.
    /// </summary>
    internal interface TG
    {
        PointColoringTarget ZGC { get; }
    }

    /// <summary>
    /// An empty list of T that can't be changed (A).
    /// </summary>
    internal static class XB<T>
    {
        internal static readonly IList<T> A = new ReadOnlyCollection<T>(new T[0]);
    }

}

namespace A
{
    /// <summary>
    /// What the label locator knows of a series title it places (the other naming of TitleLabelData): the text to
    /// draw (A), where the title should go (H; NaN while not chosen) and at which rotation (J; null for the
    /// title's own).
    /// </summary>
    internal class GK
    {
        internal BatchTextDrawItem A;
        internal Arction.Wpf.BindableCharting.SeriesXY.PointDouble2D H = new Arction.Wpf.BindableCharting.SeriesXY.PointDouble2D(double.NaN, double.NaN);
        internal double? J;

        internal GK(BatchTextDrawItem item)
        {
            A = item;
        }
    }
}

namespace A
{
    /// <summary>
    /// A node of the chart's object tree (the other naming of IChartNode): WDC tells the node that a node below it
    /// (sender) has changed.
    /// </summary>
    internal interface A
    {
        void WDC(object sender, object o, uint flags, string text);
    }

    /// <summary>
    /// How a series title is placed in a frame: A not by the title pass, C where it was put by hand, F by its
    /// alignment, H where the label locator put it and locked it, I by the label locator in this frame.
    /// </summary>
    internal enum GC
    {
        A,
        C,
        F,
        H,
        I,
    }
}

namespace A
{
    /// <summary>
    /// Where a text is drawn (F) and how it is aligned there (C across, A up and down).
    /// </summary>
    internal class KH
    {
        internal Arction.RenderingDefinitions.PointFloat F;
        internal Alignment C;
        internal Alignment A;
    }
}

namespace A
{
    /// <summary>
    /// An object the mouse can be over: FEC tells it when it becomes, or stops being, the object under the mouse.
    /// </summary>
    internal interface H
    {
        void FEC(bool mouseOver);
    }
}

namespace A
{
    /// <summary>
    /// A section of a cycling X axis (a sweeping page, or a part between scale breaks): the pixels it covers (J)
    /// and the scale break it ends at (I; -1 for none).
    /// </summary>
    internal class ZH
    {
        internal System.Drawing.RectangleF J;
        internal int I = -1;
    }
}

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Reads the points of a series by index: GetX(i) is the X value of point i.
    /// </summary>
    internal class QD
    {
        private readonly Func<int, double> m_getX;

        internal QD(Func<int, double> getX)
        {
            m_getX = getX;
        }

        internal double GetX(int index)
        {
            return m_getX(index);
        }
    }
}

namespace A
{
    /// <summary>
    /// How areas filled with a gradient are drawn: J draws each area in its own colour.
    /// </summary>
    internal enum PC
    {
        A,
        J,
    }
}
