// Written for this build from its callers (the chart's title drawing and the XY view): the automatic title
// placement under the names they use. Titles to place come in as titles or as their text draw items; texts drawn
// at their place come in as fixed items the placement keeps clear of.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Titles;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    public partial class AutoLabelLocator
    {
        /// <summary>The titles to place.</summary>
        internal List<SWITitleLocationData> LS
        {
            get { return m_listTitleLocationData; }
        }

        internal List<SWITitleLocationData> m_listLabels
        {
            get { return m_listTitleLocationData; }
        }

        /// <summary>A title to place, at its drawn rectangle.</summary>
        internal void MJD(TitleBase title)
        {
            if (title == null)
                return;
            Rectangle drawn = title.m_rectDraw;
            RectangleF rect = drawn;
            PointFloat center = new PointFloat(drawn.X + drawn.Width / 2f, drawn.Y + drawn.Height / 2f);
            AppendTitleLocationData(new SWITitleLocationData(new SWINonMovableRectangleData(title.m_owner, title, title.m_strTitleText,
                center, title.m_font, title.m_color, Alignment.Center, Alignment.Center, title.m_dAngle, ref rect)));
        }

        internal void OnAddAutoSeriesTitleUnitToSelfReplacementBlockManually(SeriesTitle title)
        {
            MJD(title);
        }

        /// <summary>A title to place, as its text draw item.</summary>
        internal void AddAutoPlacedTitle(AutoPlacedTitle title)
        {
            if (title != null && title.m_drawItem != null)
                AppendTitleLocationData(new SWITitleLocationData(FromDrawItem(title.m_drawItem)));
        }

        internal void HID(A.DG item)
        {
            if (item.J != null)
                AppendTitleLocationData(new SWITitleLocationData(FromDrawItem(item.J)));
        }

        internal void HID(AutoShiftLocalizer.ShiftReference reference)
        {
            if (reference != null && reference.A != null)
                AppendTitleLocationData(new SWITitleLocationData(FromDrawItem(reference.A)));
        }

        /// <summary>A series' line that the titles keep clear of.</summary>
        internal void JID(PointLineSeriesBase series)
        {
            if (series != null)
                AppendLineSeriesData(series);
        }

        internal void JID(LineCollection lineCollection)
        {
            if (lineCollection != null)
                AppendLineSeriesData(lineCollection);
        }

        /// <summary>Texts drawn at their place, which the titles keep clear of.</summary>
        internal void IID(BatchTextDrawItem item)
        {
            if (item != null)
                AppendNonMovableData(FromDrawItem(item));
        }

        internal void IID(List<BatchTextDrawItem> items)
        {
            if (items == null)
                return;
            List<SWINonMovableRectangleData> list = new List<SWINonMovableRectangleData>(items.Count);
            foreach (BatchTextDrawItem item in items)
                if (item != null)
                    list.Add(FromDrawItem(item));
            AppendNonMovableData(list);
        }

        internal void AddFixedTitle(BatchTextDrawItem item)
        {
            IID(item);
        }

        private static SWINonMovableRectangleData FromDrawItem(BatchTextDrawItem item)
        {
            TitleBase title = item.m_titleRelated as TitleBase;
            RectangleF rect = item.m_rectFTextMeasured;
            return new SWINonMovableRectangleData(item.m_objectRelated, title, item.m_strText, item.m_pnLocation,
                title != null ? title.m_font : null, item.m_color, item.m_enumHorizontalAlign, item.m_enumVerticalAlign, item.m_dAngle, ref rect);
        }

        /// <summary>The places are found again on the next frame.</summary>
        internal void DID()
        {
            m_bRecalculate = true;
        }

        internal void SetDataDirty()
        {
            m_bRecalculate = true;
        }

        internal bool UpdateModelViewCache(ViewXY view)
        {
            return m_bRecalculate;
        }

        internal void LocateAllLabels()
        {
            CalculateLocations();
        }

        /// <summary>The fixed items of the last frame are dropped before a new frame collects them (GID); the titles
        /// are placed and drawn (KJD, PvtPlotLabels).</summary>
        internal void GID()
        {
            ClearNonMovableRects();
        }

        internal void KJD()
        {
            SetGlobalTitlePositions();
        }

        internal void PvtPlotLabels()
        {
            SetGlobalTitlePositions();
        }

        /// <summary>Drops every title and every kept place.</summary>
        internal void EID()
        {
            ClearTitleLocations();
            ClearNonMovableRects();
        }

        internal void DisableFiguresAndClearCache()
        {
            EID();
        }

        internal void ClearAutoSeriesTitleCache()
        {
            ClearTitleLocationsX();
        }

        internal void OnSeriesTitleChangedUpdateCache(SeriesTitle title)
        {
            UpdateSeriesTitleColor(title);
        }

        internal void RemoveTitle(BorderedFilledTitle title)
        {
            RemoveTitleLocationDataForTitle(title);
        }

        internal void RemoveSeriesTitles(PointLineSeriesBase series)
        {
            if (series != null)
                RemoveTitleLocationDataForTitle(series.m_title);
        }

        internal void RemoveSeriesTitles(LineCollection lineCollection)
        {
            if (lineCollection != null)
                RemoveTitleLocationDataForTitle(lineCollection.m_title);
        }
    }
}
