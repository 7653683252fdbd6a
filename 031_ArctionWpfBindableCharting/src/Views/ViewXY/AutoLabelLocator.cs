using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.Wpf.BindableCharting.SeriesXY;
using Arction.Wpf.BindableCharting.Titles;

namespace Arction.Wpf.BindableCharting.Views.ViewXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): places the series titles of an
    /// XY view that ask for automatic placement where they cover no other title or series. In a frame the title
    /// pass tells it what is fixed (titles placed otherwise, and the series' lines) and what it is to place;
    /// ApplySettings places them. Part of the chart's code calls its members by other names (FNE, IOE, DNE, ENE);
    /// those do the same.
    /// </summary>
    internal class AutoLabelLocator
    {
        internal ViewXY m_view;
        internal bool m_bEnableSeriesTitleAutoPlacement;

        private readonly List<RectangleF> m_listLockedRects = new List<RectangleF>();
        private readonly List<TitleLabelData> m_listLabels = new List<TitleLabelData>();
        private readonly List<global::A.GK> m_listAutoLabels = new List<global::A.GK>();

        internal AutoLabelLocator(ViewXY view)
        {
            m_view = view;
        }

        /// <summary>
        /// Forgets what the last frame fixed and placed.
        /// </summary>
        internal void ResetRects()
        {
            m_listLockedRects.Clear();
            m_listLabels.Clear();
            m_listAutoLabels.Clear();
        }

        /// <summary>
        /// A title placed otherwise: its rectangle is kept free.
        /// </summary>
        internal void AddLabelLockOfUserLabel(BorderedFilledTitle title)
        {
            if (title != null && title.m_rectDraw.Width > 0 && title.m_rectDraw.Height > 0)
                m_listLockedRects.Add(title.m_rectDraw);
        }

        internal void IOE(BorderedFilledTitle title)
        {
            AddLabelLockOfUserLabel(title);
        }

        /// <summary>
        /// A text drawn where it is: its rectangle is kept free.
        /// </summary>
        internal void AddLabelLockOfUserLabelLineOrPlotData(BatchTextDrawItem item)
        {
            RectangleF rect = item.m_rectFTextMeasured;
            m_listLockedRects.Add(new RectangleF(item.m_pnLocation.X - rect.Width / 2f, item.m_pnLocation.Y - rect.Height / 2f, rect.Width, rect.Height));
        }

        internal void ENE(BatchTextDrawItem item)
        {
            AddLabelLockOfUserLabelLineOrPlotData(item);
        }

        /// <summary>
        /// A series' line: the pixels of its points are kept free.
        /// </summary>
        internal void AddLabelLockOfShapes(PointLineSeriesBase series)
        {
            if (series.MB == null || series.NB == null)
                return;
            for (int i = 0; i < series.DJB; i++)
            {
                float x = series.MB.FRC(series.UGC(i), false);
                m_listLockedRects.Add(new RectangleF(x - 1f, series.NB.FRC(series.YValue(i)) - 1f, 2f, 2f));
            }
        }

        /// <summary>
        /// A line collection: nothing of it is known to the title pass but its title, which is kept free when it
        /// is drawn.
        /// </summary>
        internal void AddLabelLockOfShapes(LineCollection series)
        {
            AddLabelLockOfUserLabel(series.m_title);
        }

        internal void FNE(PointLineSeriesBase series)
        {
            AddLabelLockOfShapes(series);
        }

        internal void FNE(LineCollection series)
        {
            AddLabelLockOfShapes(series);
        }

        /// <summary>
        /// A title to place.
        /// </summary>
        internal void AddLockedLabelData(TitleLabelData label)
        {
            m_listLabels.Add(label);
        }

        internal void DNE(global::A.GK label)
        {
            m_listAutoLabels.Add(label);
        }

        /// <summary>
        /// Places the titles given: each at the first spot of a grid over the graph area (row by row from the top
        /// left) where it covers nothing kept free, in the values of its series' axes.
        /// </summary>
        internal void ApplySettings()
        {
            foreach (TitleLabelData label in m_listLabels)
                label.m_titleDesiredPosition = Place(label.m_batchTextDrawItem);
            foreach (global::A.GK label in m_listAutoLabels)
                label.H = Place(label.A);
        }

        private PointDouble2D Place(BatchTextDrawItem item)
        {
            SeriesBaseXY series = item.m_objectRelated as SeriesBaseXY;
            Rectangle area = m_view.GraphAreaRect;
            RectangleF size = item.m_rectFTextMeasured;
            if (series == null || series.MB == null || series.NB == null || area.Width <= 0 || area.Height <= 0)
                return new PointDouble2D(double.NaN, double.NaN);
            const int steps = 8;
            for (int row = 0; row < steps; row++)
            {
                for (int column = 0; column < steps; column++)
                {
                    float x = area.Left + size.Width / 2f + column * Math.Max(0f, area.Width - size.Width) / (steps - 1);
                    float y = area.Top + size.Height / 2f + row * Math.Max(0f, area.Height - size.Height) / (steps - 1);
                    RectangleF rect = new RectangleF(x - size.Width / 2f, y - size.Height / 2f, size.Width, size.Height);
                    if (m_listLockedRects.Exists(locked => locked.IntersectsWith(rect)))
                        continue;
                    m_listLockedRects.Add(rect);
                    double valueX, valueY;
                    series.MB.CoordToValue(x, out valueX, false);
                    series.NB.CoordToValue(y, out valueY, false);
                    PointDouble2D position = new PointDouble2D(valueX, valueY);
                    if (item.m_titleRelated is BorderedFilledTitle title)
                        title.AutoPlacementPosition = position;
                    return position;
                }
            }
            return new PointDouble2D(double.NaN, double.NaN);
        }
    }
}
