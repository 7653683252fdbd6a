global using GraphicsItem = Arction.Wpf.Charting.fxpqn;
global using LineFillDrawData = Arction.Wpf.Charting.fxpqn;
global using RenderingPath = Arction.Wpf.Charting.fxpqn;
global using RenderPath = Arction.Wpf.Charting.fxpqn;

// Written from its callers (fxpqq and the chart's GDI paint path): one primitive for the GDI renderer: its kind, its
// points, colours, pen, brush and image. It is draw data, so the renderer's items pass where the chart keeps DrawData.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using PFL = Arction.RenderingDefinitions.PointFloat;

namespace Arction.Wpf.Charting
{
    internal partial class fxpqn : DrawData
    {
        /// <summary>What the points of an item make.</summary>
        internal enum pfljl
        {
            /// <summary>An ellipse of tjpia by tjpib at each point (per-point colours when there is one per point).</summary>
            spctm,
            /// <summary>Separate segments (point pairs), each in its own colour (tjphu).</summary>
            spctn,
            /// <summary>An ellipse at each point in the point's colour (tjpht).</summary>
            spcto,
            /// <summary>Separate segments (point pairs) with the pen.</summary>
            spctp,
            /// <summary>A connected line with the pen.</summary>
            spctq,
            /// <summary>A triangle list.</summary>
            spctr,
            /// <summary>Rectangles given by opposite corners (point pairs).</summary>
            spcts,
            /// <summary>One filled polygon.</summary>
            spctt,
            /// <summary>Polygons of tjpic points each.</summary>
            spctu,
            /// <summary>The image drawn at each point, turned by tjphz.</summary>
            spctv,
        }

        internal fxpqn(pfljl type)
        {
            tjphv = type;
        }

        internal pfljl tjphv;
        internal List<PFL> tjphs = new List<PFL>();
        /// <summary>Fill colours, one per point when used.</summary>
        internal List<ColorRD> tjpht = new List<ColorRD>();
        /// <summary>Line colours of spctn items.</summary>
        internal List<ColorRD> tjphu;
        internal Pen tjphw;
        internal Brush tjphx;
        internal Image tjphy;
        /// <summary>Rotation of the images, degrees.</summary>
        internal float tjphz;
        internal float tjpia;
        internal float tjpib;
        internal int tjpic;

        internal void bloof(PFL[] points)
        {
            if (points != null)
                tjphs.AddRange(points);
        }

        internal void blooe(PointFloat[] points)
        {
            if (points == null)
                return;
            foreach (PointFloat p in points)
                tjphs.Add(new PFL(p.X, p.Y));
        }

        /// <summary>Points with their fill colours.</summary>
        internal void bloog(PFL[] points, ColorRD[] colors)
        {
            bloof(points);
            if (colors != null)
                tjpht.AddRange(colors);
        }

        /// <summary>Line points with their line colours.</summary>
        internal void blood(PFL[] points, List<ColorRD> lineColors)
        {
            bloof(points);
            tjphu = lineColors;
        }

        /// <summary>Releases the pen and the brush (the image belongs to its owner).</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (tjphw != null)
                {
                    tjphw.Dispose();
                    tjphw = null;
                }
                if (tjphx != null)
                {
                    tjphx.Dispose();
                    tjphx = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
