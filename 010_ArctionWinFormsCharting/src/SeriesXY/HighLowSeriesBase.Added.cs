using System;
using System.Collections.Generic;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: the point count and drawing state the high-low series taken from 004 keeps,
    /// its draw strips of the base line and points, its owner view, and the coordinate solve under the name of
    /// 010's single-line series.
    /// </summary>
    public partial class HighLowSeriesBase : ISingleLineSeriesSolveResultReturningSeries
    {
        /// <summary>Change categories the series reports.</summary>
        internal static class ChartPropertyCategories
        {
            internal const uint MiscProperty = Flags.REFRESH;
            internal const uint DataProperty = Flags.REFRESH | Flags.DATA_AREAS;
            internal const uint AppearanceProperty = Flags.REFRESH | Flags.LEGEND_BOX;
        }

        /// <summary>Number of points in use.</summary>
        [NonSerialized]
        internal int m_iPointCount;
        [NonSerialized]
        internal int m_iLastDrawnIndex = -1;
        [NonSerialized]
        internal int m_iLastProcessedIndex = -1;
        [NonSerialized]
        internal double m_dLastDrawnX;
        [NonSerialized]
        internal float m_fLastDrawnCoordX;
        [NonSerialized]
        internal int m_iStartIndexBuffer0;
        [NonSerialized]
        internal int m_iStartIndexBuffer1;
        [NonSerialized]
        internal int m_iDrawDataCount0;
        [NonSerialized]
        internal int m_iDrawDataCount1;

        /// <summary>Draw strips of the base line and points.</summary>
        [NonSerialized]
        internal List<DrawStrip> m_baseLineStrips = new List<DrawStrip>();
        [NonSerialized]
        internal List<DrawStrip> m_baseLineStripsAlt = new List<DrawStrip>();
        [NonSerialized]
        internal List<DrawStrip> m_basePointStrips = new List<DrawStrip>();
        [NonSerialized]
        internal List<DrawStrip> m_basePointStripsAlt = new List<DrawStrip>();

        /// <summary>The view the series belongs to.</summary>
        internal ViewXY m_view
        {
            get { return m_owner as ViewXY; }
        }

        /// <summary>Binds the axes from the owner when none are given.</summary>
        internal void Init(ViewXY owner)
        {
            SetDefaultsForUninitializedFields(owner);
        }

        public LineSeriesCoordinateSolveResult SolveYCoordAtXCoord(float x, bool useDIP = false)
        {
            return SolveYCoordAtXCoord((int)(useDIP ? Extensions.Extensions.DipToPx(x, true) : x));
        }
    }
}
