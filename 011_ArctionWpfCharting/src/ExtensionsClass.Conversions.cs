// Written from its callers in the main control: the Y axis placement step turns the tick alignment into the axis
// position factor and the title alignment; 025's key modifier query turns WPF's modifier keys into the chart's.
using System.Windows.Input;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal static partial class ExtensionsClass
    {
        /// <summary>The axis position factor of a tick alignment: Near 1, Center 0.5, Far 0 (the caller takes (1 - factor) * 100 %).</summary>
        internal static double qiqvk(this Alignment alignment)
        {
            switch (alignment)
            {
                case Alignment.Near:
                    return 1.0;
                case Alignment.Far:
                    return 0.0;
                default:
                    return 0.5;
            }
        }

        /// <summary>The Y axis title's horizontal alignment of a tick alignment: Near Left, Far Right, otherwise Center.</summary>
        internal static YAxisTitleAlignmentHorizontal qiqvq(this Alignment alignment)
        {
            switch (alignment)
            {
                case Alignment.Near:
                    return YAxisTitleAlignmentHorizontal.Left;
                case Alignment.Far:
                    return YAxisTitleAlignmentHorizontal.Right;
                default:
                    return YAxisTitleAlignmentHorizontal.Center;
            }
        }

        /// <summary>011's names of the block series lists as their base (the frame's per-part block series step).</summary>
        internal static System.Collections.Generic.List<SeriesXY.BlockSeriesBase> qiqxn(System.Collections.Generic.List<SeriesXY.SampleDataBlockSeries> list)
        {
            return SampleDataBlockSeriesAsBase(list);
        }

        internal static System.Collections.Generic.List<SeriesXY.BlockSeriesBase> qiqxo(System.Collections.Generic.List<SeriesXY.LiteLineSeries> list)
        {
            return LiteLineSeriesAsBase(list);
        }

        internal static System.Collections.Generic.List<SeriesXY.BlockSeriesBase> qiqxp(System.Collections.Generic.List<SeriesXY.LiteFreeformLineSeries> list)
        {
            return LiteFreeformLineSeriesAsBase(list);
        }

        /// <summary>The system's default GUI font (the notice text's font before a style sets one).</summary>
        internal static System.Drawing.Font DefaultFont()
        {
            return System.Drawing.SystemFonts.DefaultFont;
        }

        /// <summary>The engine's font of a GDI+ font.</summary>
        internal static SharedFont ToWpfFontRD(System.Drawing.Font font)
        {
            return font;
        }

        /// <summary>The GDI+ font of an engine font (the text style keeps it and disposes it); null stays null.</summary>
        internal static System.IDisposable CreateFontResource(SharedFont font, object textStyle)
        {
            return qiqwx(font, textStyle);
        }

        /// <summary>011's name of CreateFontResource.</summary>
        internal static System.IDisposable qiqwx(this SharedFont font, object textStyle)
        {
            return font != null ? font.qiqwy() : null;
        }

        /// <summary>The chart's modifier keys of WPF's (the same flags: Alt 1, Control 2, Shift 4, Windows 8).</summary>
        internal static ChartModifierKeys ToChartModifierKeys(this ModifierKeys keys)
        {
            return (ChartModifierKeys)(int)keys;
        }
    }
}
