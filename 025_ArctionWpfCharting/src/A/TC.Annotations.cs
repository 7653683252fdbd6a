// Written from its callers (012's annotations and tile layer, which draw with the chart's GDI painter QAB): its Graphics,
// text measure, arrow, filled polygon and line outlines as A.XG outline points.
using System.Collections.Generic;
using System.Drawing;
using Arction.Wpf.Charting;
using PointFloat = Arction.Wpf.Charting.PointFloat;

namespace A
{
    internal partial class TC
    {
        /// <summary>The GDI+ Graphics drawn to (012's tile layer's name).</summary>
        internal Graphics B
        {
            get { return myGraphics; }
        }

        /// <summary>The extent of a text in the given font.</summary>
        internal RectangleF WB(string text, Font font)
        {
            SizeF size = MeasureString(text, font);
            return new RectangleF(0, 0, size.Width, size.Height);
        }

        /// <summary>An arrow's line, head and tail as outlines.</summary>
        internal void ZB(PointFloat[] points, LineStyle lineStyle, ArrowStyle headStyle, ArrowStyle tailStyle, out List<XG> head, out List<XG> tail, out List<XG> line)
        {
            List<PrimitivePaintObject> lines, heads, tails;
            Arrow(ToRendering(points), lineStyle, headStyle, tailStyle, out lines, out heads, out tails);
            head = ToOutlines(heads);
            tail = ToOutlines(tails);
            line = ToOutlines(lines);
        }

        /// <summary>A filled polygon's outline (its corner points; the colour is the caller's stencil colour).</summary>
        internal XG UB(PointFloat[] points, Color color, bool precise)
        {
            XG outline = new XG();
            foreach (PointFloat point in points)
                outline.A.Add(new PointF(point.X, point.Y));
            return outline;
        }

        /// <summary>A line's outline.</summary>
        internal XG IB(PointFloat[] points, bool precise, LineStyle lineStyle, bool fillEnds)
        {
            return ToOutline(Lines(points, precise, lineStyle, fillEnds));
        }

        static List<XG> ToOutlines(List<PrimitivePaintObject> packets)
        {
            if (packets == null)
                return null;
            List<XG> outlines = new List<XG>(packets.Count);
            foreach (PrimitivePaintObject packet in packets)
                outlines.Add(ToOutline(packet));
            return outlines;
        }

        static XG ToOutline(PrimitivePaintObject packet)
        {
            XG outline = new XG();
            if (packet != null)
            {
                outline.A.AddRange(packet.Vertices);
                packet.Dispose();
            }
            return outline;
        }
    }
}
