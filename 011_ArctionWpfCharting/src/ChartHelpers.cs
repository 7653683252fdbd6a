// Written from their callers in the main control: the chart's small helper classes (011's obfuscated fxpmp, fxpmi,
// fxpka, FXPQT, FXPMJ and the helpers 025 names Globals, ArrayHelper, Texts, HelperClass, ColorUtils, Auxialiary,
// AXLIB) and the enumerations of the title placement and palette drawing the main control keeps in its locals.
using System;
using System.Threading.Tasks;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Views;

namespace Arction.Wpf.Charting
{
    /// <summary>How a series title is placed (the main control's title placement).</summary>
    internal enum SeriesTitlePlacement
    {
        None = 0,
        Aligned = 1,
        AutoPlacement = 2,
        LockedAutoPosition = 3,
        SeriesLegend = 4,
    }

    /// <summary>How the chart title is placed.</summary>
    internal enum ChartTitleAutoPlacementMode
    {
        NoAutoPlacement = 0,
        AutomaticAutoPlacement = 1,
        ManualCoordsRelative = 2,
        ManualCoordsOverride = 3,
        SavedCoordPositionOnRelativeData = 4,
    }

    /// <summary>The state of an automatically placed label.</summary>
    internal enum AutoLabelPlacementState
    {
        AT_NONE = 0,
        AT_CUSTOM = 1,
        AT_DEFINED_POSITION = 2,
        AT_TO_BE_LOCKED = 3,
        AT_TO_BE_REMOVED = 4,
    }

    /// <summary>How the colours of a palette strip are drawn.</summary>
    internal enum PaletteColors
    {
        Discrete = 0,
        DiscreteReversed = 1,
        LinearGradient = 2,
        LinearGradientReversed = 3,
        LogarithmicGradient = 4,
        LogarithmicGradientReversed = 5,
    }

    /// <summary>The licence feature above which a segment's drawing step runs (011's segment drawing).</summary>
    internal enum FeatureNumberAbove
    {
        BarChartTotalValueVisuals = 8,
        OHLCSeriesXY = 22,
    }

    /// <summary>Constants of the chart (025's Globals).</summary>
    internal static class Globals
    {
        internal const string LCU_NAME = "LightningChart";
        internal const string TAG_LCU_INTERNAL_USE = "LCU_INTERNAL_USE";
        internal const string LCU_WPF_DLL_CONFIGURATION_INVALID = "The configuration of the chart's assembly is not valid.";
        internal const string LCU_WPF_DLL_MULTITOUCH_FINGERS_NOT_CONTROLLABLE = "The touch points cannot be followed.";
        /// <summary>Deceleration of the touch inertia (device-independent units per ms²).</summary>
        internal const double LCU_LCU_MULTITOUCH_INERTIA_DESIRED_DECELERATION = 10.0 * 96.0 / (1000.0 * 1000.0);
        /// <summary>WM_QUERYENDSESSION and WM_ENDSESSION.</summary>
        internal const int WM_WPF_WINDOWS_QUERY_END_SESSION = 0x0011;
        internal const int WM_WPF_WINDOWS_END_SESSION = 0x0016;
        internal const int DIRECT3D_MAJOR_VERSION_D11 = 11;
    }

    /// <summary>Copies of the point and index arrays the series drawing keeps.</summary>
    internal static class ArrayHelper
    {
        internal static Arction.RenderingDefinitions.PointFloat[] CopyPoints(Arction.RenderingDefinitions.PointFloat[] points)
        {
            return points == null ? null : (Arction.RenderingDefinitions.PointFloat[])points.Clone();
        }

        internal static int[] CopyIndices(int[] indices)
        {
            return indices == null ? null : (int[])indices.Clone();
        }
    }

    /// <summary>The chart's hidden string tables (not part of the source): they return null.</summary>
    internal static class FXPQT
    {
        internal static string ProcessString(int id)
        {
            return fxpqt.yfrbm(id);
        }
    }

    internal static class Texts
    {
        internal static string GetString(int id)
        {
            return fxpqt.yfrbm(id);
        }
    }

    internal static class Auxialiary
    {
        internal static string GetUIText(int id)
        {
            return fxpqt.yfrbm(id);
        }
    }

    /// <summary>Sample texts the axis drawing measures.</summary>
    internal static class AXLIB
    {
        internal static class TEMP
        {
            /// <summary>A text as high as any label (ascenders and descenders).</summary>
            internal const string XA_TOP = "Ag";
        }
    }

    /// <summary>Colour conversions of the themes.</summary>
    internal static class ColorUtils
    {
        internal static System.Windows.Media.Color ToMediaColor(int argb)
        {
            return System.Windows.Media.Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
    }

    /// <summary>The parallel options of the series drawing (011's FXPMJ).</summary>
    internal static class FXPMJ
    {
        /// <summary>One task per item (the drawing of several series).</summary>
        internal static readonly ParallelOptions ParallelOptionsOneTaskPerItem = new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount };
    }

    /// <summary>The value texts of a palette's steps (025's HelperClass).</summary>
    internal static class HelperClass
    {
        /// <summary>
        /// The value at a step boundary of the palette: -1 gives the palette's minimum, i the maximum of step i. The
        /// series' own value format is used when it has one.
        /// </summary>
        internal static string GetPaletteValueRange(object series, ValueRangePalette palette, int stepIndex)
        {
            if (palette == null)
            {
                return "";
            }
            double value;
            if (stepIndex < 0)
            {
                value = palette.m_dMinValue;
            }
            else
            {
                var steps = palette.m_listSteps;
                if (steps == null || steps.Count == 0)
                {
                    return "";
                }
                value = steps[Math.Min(stepIndex, steps.Count - 1)].m_dMaxValue;
            }
            return value.ToString("0.###", System.Globalization.CultureInfo.CurrentCulture);
        }
    }

    /// <summary>011's palette legend helpers (fxpmp).</summary>
    internal static class fxpmp
    {
        /// <summary>The value text at a step boundary (see HelperClass.GetPaletteValueRange).</summary>
        internal static string tltgy(object series, ValueRangePalette palette, int stepIndex)
        {
            return HelperClass.GetPaletteValueRange(series, palette, stepIndex);
        }

        /// <summary>A palette with steps draws the surface's legend as a palette scale.</summary>
        internal static bool tltgx(ValueRangePalette palette)
        {
            return palette != null && palette.m_listSteps != null && palette.m_listSteps.Count > 0;
        }

        /// <summary>
        /// The size of a surface legend entry: the widest value text of the palette, measured with the legend's
        /// measuring, becomes the text size and the width of the title rectangle.
        /// </summary>
        internal static void tltgv(LegendBoxBase legendBox, LegendBoxSurfaces surfaceScale, bool surface, int margin, LightningChart.mvkdn measureText, ref float textSize, object series, ValueRangePalette palette, string format, ref RectangleRD titleRect)
        {
            if (measureText == null || palette == null)
            {
                return;
            }
            int count = palette.m_listSteps != null ? palette.m_listSteps.Count : 0;
            float widest = 0;
            SharedFont font = legendBox != null && legendBox.m_fontValueText != null ? (SharedFont)legendBox.m_fontValueText.m_fontWinforms : null;
            for (int i = -1; i < count; i++)
            {
                string text = tltgy(series, palette, i);
                if (string.IsNullOrEmpty(text))
                {
                    continue;
                }
                RectangleRD r = measureText(text, font);
                widest = Math.Max(widest, r.Width);
            }
            textSize = Math.Max(textSize, widest + margin);
            titleRect = new RectangleRD(titleRect.X, titleRect.Y, Math.Max(titleRect.Width, widest + margin), titleRect.Height);
        }
    }

    /// <summary>011's text geometry helper (fxpmi).</summary>
    internal static class fxpmi
    {
        /// <summary>
        /// The extent of a text rectangle rotated by the angle (degrees) along the direction: a label 40 by 10 at 90°
        /// takes 10 along the horizontal.
        /// </summary>
        internal static float nrfwk(RectangleRD textRect, double angleDegrees, SharpDX.Vector2 direction)
        {
            double a = angleDegrees * Math.PI / 180.0;
            double cos = Math.Cos(a), sin = Math.Sin(a);
            // The rotated rectangle's axis-aligned extent, projected on the direction.
            double w = Math.Abs(textRect.Width * cos) + Math.Abs(textRect.Height * sin);
            double h = Math.Abs(textRect.Width * sin) + Math.Abs(textRect.Height * cos);
            double len = Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
            if (len <= 0)
            {
                return (float)w;
            }
            return (float)((w * Math.Abs(direction.X) + h * Math.Abs(direction.Y)) / len);
        }
    }

    /// <summary>025's name of the projected text extent (see fxpmi.nrfwk).</summary>
    internal static class Sizing
    {
        internal static float ProjectedLength(RectangleRD textRect, double angleDegrees, SharpDX.Vector2 direction)
        {
            return fxpmi.nrfwk(textRect, angleDegrees, direction);
        }

        internal static float ProjectedLength(System.Drawing.Rectangle textRect, double angleDegrees, SharpDX.Vector2 direction)
        {
            return fxpmi.nrfwk(textRect, angleDegrees, direction);
        }
    }

    /// <summary>011's line joint of the generated wireframe and legend lines (fxpka).</summary>
    internal static class fxpka
    {
        /// <summary>No joint mitering.</summary>
        internal const LineJointMitering vqubl = LineJointMitering.Disabled;
    }
}

namespace Arction.Wpf.Charting
{
    /// <summary>An empty list of T (the main control's EmptyList&lt;T&gt;.Instance).</summary>
    internal static class EmptyList<T>
    {
        internal static readonly System.Collections.Generic.List<T> Instance = new System.Collections.Generic.List<T>(0);
    }

    /// <summary>011's name of the empty list (fxpjw&lt;T&gt;.fiqbw).</summary>
    internal static class fxpjw<T>
    {
        internal static readonly System.Collections.Generic.List<T> fiqbw = new System.Collections.Generic.List<T>(0);
    }
}
