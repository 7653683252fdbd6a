using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using Arction.WinForms.Charting.Axes;
using A;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Grid options of Smith view.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Grid options of Smith view.")]
    public class GridOptionsSmith : GridOptionsRound
    {
        /// <summary> Constructor.
        /// </summary>
        public GridOptionsSmith() : base() { }
        /// <summary> Constructor.
        /// </summary>
        public GridOptionsSmith(IChartNode owner) : base(owner) {
            // Only the owner constructor creates the custom line list. The parameterless one
            // leaves it null until CustomGridLines is set.
            Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_CustomGridVals != null)
            {
                m_CustomGridVals.Clear();
            }
            m_CustomGridVals = null;
            base.Dispose(disposing);
        }

        protected List<GridOptionsSmithExtraLine> m_CustomGridVals;

        /// <summary>
        /// Set on every property change so gridlines are recomputed. Starts true so the first pass
        /// always rebuilds them.
        /// </summary>
        internal bool m_bIsGridlineSettingsDirty = true;
        internal override bool OnThemeChanged(PropertyTheme theme)
        {
            // The result is true when gridlines were already pending a rebuild, when the base
            // reports a theme change or when any custom line reports a theme change. The flag is
            // then set to that result.
            bool changed = m_bIsGridlineSettingsDirty;
            changed |= base.OnThemeChanged(theme);
            if (m_CustomGridVals != null)
            {
                // Null entries in the list are skipped.
                foreach (GridOptionsSmithExtraLine customVal in m_CustomGridVals ?? (new List<GridOptionsSmithExtraLine>()))
                {
                    if (customVal != null)
                    {
                        changed |= customVal.OnThemeChanged(this);
                    }
                }
            }
            m_bIsGridlineSettingsDirty = changed;
            return changed;
        }
        /// <summary>A part's change report (its ChartNode.WEC) goes through OnPropertyTreeChange, which passes it on as
        /// coming from the grid options.</summary>
        internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
        {
            OnPropertyTreeChange(sender, item, flags, name);
        }

        internal override void OnPropertyTreeChange(object sender, object eventSource, uint changeFlags, string path)
        {
            m_bIsGridlineSettingsDirty = true;
            base.OnPropertyTreeChange(this, eventSource, changeFlags, path);
        }
        /// <summary>
        /// The old list is cleared before being replaced. A null value becomes a new empty list, so
        /// the property never returns null after being set.
        /// </summary>
        private void SetCustomGridVals(List<GridOptionsSmithExtraLine> values)
        {
            if (m_CustomGridVals != null && m_CustomGridVals != values)
            {
                m_CustomGridVals.Clear();
            }
            if (values != null)
            {
                m_CustomGridVals = values;
            }
            else
            {
                m_CustomGridVals = new List<GridOptionsSmithExtraLine>();
            }
        }
        /// <summary> List of manually defined gridlines..
        /// </summary>
        [Category("Chart")]
        [Description("List of manually defined gridlines..")]
        public List<GridOptionsSmithExtraLine> CustomGridLines
        {
            get
            {
                return m_CustomGridVals;
            }
            set
            {
                SetCustomGridVals(value);
                // Flag 1024 is used for gridline list and label visibility changes, unlike the 0
                // used for other properties.
                OnPropertyTreeChange(this, this, 1024u, "");
            }
        }

        // ------ Source -------
        internal GridLineSource m_GridSource = GridLineSource.Both;
        private void SetGridSource(GridLineSource gridlineSource)
        {
            // A notification is raised only when the source actually changes.
            if (m_GridSource != gridlineSource)
            {
                m_GridSource = gridlineSource;
                OnPropertyTreeChange(this, this, 0u, "");
            }
        }
        /// <summary> Source of the rendered gridlines.
        /// </summary>
        [Category("Chart")]
        [Description("Source of the rendered gridlines.")]
        [DefaultValue(typeof(GridLineSource), "Both")]
        public GridLineSource Source
        {
            get
            {
                return m_GridSource;
            }
            set
            {
                SetGridSource(value);
                OnPropertyTreeChange(this, this, 0u, "");
            }
        }

        // ------ Labels Visible -------
        internal bool m_bLabelsVisible = true;

        /// <summary> Grid labels visible.
        /// </summary>
        [Category("Chart")]
        [Description("Grid labels visible.")]
        [DefaultValue(true)]
        public bool LabelsVisible
        {
            get
            {
                return m_bLabelsVisible;
            }
            set
            {
                m_bLabelsVisible = value;
                OnPropertyTreeChange(this, this, 1024u, null);
            }
        }

        private void Initialize()
        {
            m_CustomGridVals = new List<GridOptionsSmithExtraLine>();
        }
#if SMITH_NORMALIZED_LINES // the other build's Smith grid lines (NormalizedLine, NormalizedLineStorage, AxisOrientation); nothing calls it in this build (the Smith axis makes its grid in Axes/GridData.cs)
        /// <summary>
        /// Produces one normalized line per custom value, each mapped through the axis and tied to
        /// its own options. With no list the result is empty.
        /// </summary>
        internal List<NormalizedLine> CalcAutoGridlines(AxisSmith axis, AxisOrientation orientation, RectangleF area)
        {
            NormalizedLineStorage vtGridLines = new NormalizedLineStorage(axis, 0);
            if(m_CustomGridVals != null)
            {
                // Ticks is sized to the custom line count, which keeps it matched to the lines
                // added below.
                vtGridLines.Ticks = new NormalizedLine[m_CustomGridVals.Count];
                foreach(GridOptionsSmithExtraLine gridline in m_CustomGridVals)
                {
                    NormalizedLine nLine = new NormalizedLine(vtGridLines, orientation, null, axis.NormImg(gridline.Value));
                    vtGridLines.Gridlines[orientation.GetIndex()].Add(nLine);
                    nLine.NormalizeValues();
                    nLine.m_gridOptions = gridline;
                }
            }
            else
            {
                vtGridLines.Ticks = new NormalizedLine[0];
            }
            return vtGridLines.Gridlines[orientation.GetIndex()];
        }
#endif
    }
}
