// Written for this build from its callers: the 3D legend box's layout record, read by the main control's 3D
// legend drawing.
using System;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Views.View3D;

namespace A
{
    /// <summary>
    /// 3D legend layout: the base record plus the headings present for series-type categorization and the sizes of
    /// the surface palette entries.
    /// </summary>
    internal class ZD : XD
    {
        /// <summary>Headings present: point line, bar, waterfall, surface grid, surface mesh.</summary>
        internal bool GC;
        internal bool VB;
        internal bool HC;
        internal bool IC;
        internal bool JC;
        /// <summary>Entries are laid out in category columns.</summary>
        internal bool KC = true;
        /// <summary>Check boxes are drawn.</summary>
        internal bool EC;
        /// <summary>Surface entry sizes (scale width and height).</summary>
        internal int NB;
        internal int OB;

        internal ZD(LegendBox3D legendBox, LightningChartUltimate.CC measureText, float scale)
            : base(legendBox, measureText, scale)
        {
            GB = legendBox.m_fontCategory;
            EC = legendBox.m_bShowCheckboxes;
            if (legendBox.m_enumCategorization != LegendBox3DCategorization.None)
            {
                K = Math.Max(K, PC(GB, measureText));
            }
            J = 1;
        }
    }
}
