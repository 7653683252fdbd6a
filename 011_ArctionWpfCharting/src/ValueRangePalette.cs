// Written from its callers (series that colour by value, the legend-box scales, the palette shaders and the
// colour themes): no source of this class is in the tree.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Palette that gives a colour for each value range: each step holds the colour of the values up to its
    /// MaxValue; values below MinValue take the first step's colour.
    /// </summary>
    [Description("Palette that gives a colour for each value range.")]
    public partial class ValueRangePalette : ChartNode
    {
        internal PaletteStepObservableCollection m_listSteps = new PaletteStepObservableCollection();
        internal PaletteType m_type = PaletteType.Uniform;
        internal double m_dMinValue;
        internal bool m_bShowMinValueLegendLabel = true;

        public ValueRangePalette()
        {
        }

        public ValueRangePalette(IChartNode owner)
            : base(owner)
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            // The Freezable's new instance (its clones start from it).
            return new ValueRangePalette();
        }

        /// <summary>
        /// The steps, in the order given.
        /// </summary>
        public PaletteStepObservableCollection Steps
        {
            get { return m_listSteps; }
            set
            {
                m_listSteps = value ?? new PaletteStepObservableCollection();
                m_listSteps.SetSubNodeOwners(this);
                for (int i = 0; i < m_listSteps.Count; i++)
                    m_listSteps[i].TDC(this);
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Uniform: a value takes its step's colour; Gradient: colours run between the steps.
        /// </summary>
        public PaletteType Type
        {
            get { return m_type; }
            set
            {
                m_type = value;
                SDC(this, this, 0, "");
            }
        }

        public double MinValue
        {
            get { return m_dMinValue; }
            set
            {
                m_dMinValue = value;
                SDC(this, this, 0, "");
            }
        }

        public bool ShowMinValueLegendLabel
        {
            get { return m_bShowMinValueLegendLabel; }
            set
            {
                m_bShowMinValueLegendLabel = value;
                SDC(this, this, 0, "");
            }
        }

        // The steps under the other names the callers give them (011's cjknd, 025's m_stepsInternal, ...).
        internal PaletteStepObservableCollection cjknd
        {
            get { return m_listSteps; }
        }

        internal PaletteStepObservableCollection m_stepsInternal
        {
            get { return m_listSteps; }
        }

        internal PaletteStepObservableCollection m_listStepsInternal
        {
            get { return m_listSteps; }
        }

        /// <summary>
        /// Stops following changes of the steps list (before the list is replaced).
        /// </summary>
        internal void RemoveSubscription()
        {
            if (m_listSteps != null)
                m_listSteps.SetSubNodeOwners(null);
        }

        /// <summary>
        /// The steps sorted by their MaxValue (a new list; the steps themselves are shared).
        /// </summary>
        internal List<PaletteStep> m_listSortedSteps
        {
            get
            {
                List<PaletteStep> sorted = new List<PaletteStep>(m_listSteps);
                sorted.Sort((a, b) => a.m_dMaxValue.CompareTo(b.m_dMaxValue));
                return sorted;
            }
        }

        // The sorted steps under the names the palette shaders, the legend scales and the intensity series read
        // them by (025's HTB, ITB, m_colorStepsDef, m_vrpSteps, valueColor; 011's vigjt, cjkne).
        internal List<PaletteStep> HTB
        {
            get { return m_listSortedSteps; }
        }

        internal List<PaletteStep> ITB
        {
            get { return m_listSortedSteps; }
        }

        internal List<PaletteStep> m_colorStepsDef
        {
            get { return m_listSortedSteps; }
        }

        internal List<PaletteStep> m_vrpSteps
        {
            get { return m_listSortedSteps; }
        }

        internal List<PaletteStep> valueColor
        {
            get { return m_listSortedSteps; }
        }

        internal List<PaletteStep> vigjt
        {
            get { return m_listSortedSteps; }
        }

        internal List<PaletteStep> cjkne
        {
            get { return m_listSortedSteps; }
        }

        internal List<PaletteStep> m_colors
        {
            get { return m_listSortedSteps; }
        }

        /// <summary>
        /// Number of steps.
        /// </summary>
        public int NumberOfSteps
        {
            get { return m_listSteps.Count; }
        }

        /// <summary>Rebuilds the sorted steps after the steps changed (011's name).</summary>
        internal void vrfsk()
        {
            SHD();
        }

        /// <summary>Removes the steps (before a series sets its own).</summary>
        internal void SXD()
        {
            m_listSteps.Clear();
        }

        // Called before the sorted steps are read (025's TXD; SHD, which caches them, is in ValueRangePalette.3D.cs).
        internal void TXD()
        {
            SHD();
        }

        /// <summary>
        /// Gives the colour of a value: below MinValue, the first step's; above the last step, the last
        /// step's; in between, the colour of the step whose range holds the value (Uniform) or the colour
        /// between the two steps around the value (Gradient). False when the palette has no steps.
        /// </summary>
        public bool GetColorByValue(double value, out System.Windows.Media.Color color)
        {
            System.Drawing.Color c;
            bool found = GetColorByValue(value, out c);
            color = System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
            return found;
        }

        internal bool GetColorByValue(double value, out System.Drawing.Color color)
        {
            List<PaletteStep> steps = m_listSortedSteps;
            color = System.Drawing.Color.Transparent;
            if (steps.Count == 0)
                return false;
            if (value <= steps[0].m_dMaxValue)
            {
                color = steps[0].m_color;
                return true;
            }
            for (int i = 1; i < steps.Count; i++)
            {
                if (value <= steps[i].m_dMaxValue)
                {
                    if (m_type == PaletteType.Gradient)
                    {
                        double low = steps[i - 1].m_dMaxValue;
                        double high = steps[i].m_dMaxValue;
                        double t = high > low ? (value - low) / (high - low) : 1.0;
                        color = Blend(steps[i - 1].m_color, steps[i].m_color, t);
                    }
                    else
                    {
                        color = steps[i].m_color;
                    }
                    return true;
                }
            }
            color = steps[steps.Count - 1].m_color;
            return true;
        }

        private static System.Drawing.Color Blend(System.Drawing.Color a, System.Drawing.Color b, double t)
        {
            return System.Drawing.Color.FromArgb(
                (int)(a.A + (b.A - a.A) * t + 0.5),
                (int)(a.R + (b.R - a.R) * t + 0.5),
                (int)(a.G + (b.G - a.G) * t + 0.5),
                (int)(a.B + (b.B - a.B) * t + 0.5));
        }
    }
}
