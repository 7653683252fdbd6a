// Written from its callers (the main control's axis code in 011 and 025, the custom ticks, the views): applying a
// range set by the chart, label formats and text sizes of an axis under the names that code uses.
using System;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisBase
    {
        /// <summary>
        /// Applies a range the chart wrote into m_dMinimum/m_dMaximum: the range properties take the values and the
        /// range changed handlers are told; updated tells that the range was applied.
        /// </summary>
        internal void qtdun(ref bool updated)
        {
            QSB();
            bool cancel = false;
            ATB(ref cancel);
            updated = true;
        }

        internal void ELC(ref bool updated)
        {
            qtdun(ref updated);
        }

        /// <summary>The range before the last pan (kept for the chart's pan steps).</summary>
        internal double m_dPreviousMinimum;
        internal double m_dPreviousMaximum;

        internal void QLC(double previousMinimum, double previousMaximum)
        {
            m_dPreviousMinimum = previousMinimum;
            m_dPreviousMaximum = previousMaximum;
        }

        /// <summary>A custom tick was made or changed: the axis takes its custom ticks again.</summary>
        internal void NLC()
        {
            ITB();
        }

        /// <summary>The axis asks the chart to draw again.</summary>
        internal void NotifyUINeedsToBeRepaint()
        {
            FQB(0);
        }

        /// <summary>The nearest friendly range (1, 2 or 5 times a power of ten) and its number format.</summary>
        internal static double CalculateUserFriendlyScaleRange(double range, out string valueFormat)
        {
            return CalculateUserFriendlyScaleRange(range, out valueFormat, UserFriendlyScaleCalcCondition.Nearest, (ScaleMultipleFlags)3);
        }

        /// <summary>Time label format for a range of seconds.</summary>
        internal static string GetAutoTimeFormat(double range)
        {
            return HTB(range);
        }

        /// <summary>The value as the axis' labels show it.</summary>
        internal string GetValueFormat(double value)
        {
            return FormatAxisValue(value, m_strLabelsTimeFormat, m_strLabelsNumberFormat);
        }

        /// <summary>The value in the given time format (time axis) or number format (useAxisSettings: the axis' value type decides).</summary>
        internal string FormatAxisValue(double value, string timeFormat, string numberFormat, bool useAxisSettings)
        {
            return FormatAxisValue(value, timeFormat, numberFormat);
        }

        /// <summary>The value in the given format (the time units the format was made for are not needed to apply it).</summary>
        internal string FormatAxisValue(double value, int timeUnits, string format, bool useAxisSettings)
        {
            return FormatAxisValue(value, format, format);
        }

        /// <summary>Bounds of a text rotated by angle degrees, measured with the given measurer.</summary>
        internal static RectangleRD qtdvg(string text, SharedFont font, double angle, LightningChart.mvkdn measure)
        {
            if (string.IsNullOrEmpty(text) || font == null || measure == null)
                return RectangleRD.Empty;
            RectangleRD bounds = measure(text, font);
            double radians = angle * Math.PI / 180.0;
            double cos = Math.Abs(Math.Cos(radians));
            double sin = Math.Abs(Math.Sin(radians));
            return new RectangleRD(0, 0, (float)(bounds.Width * cos + bounds.Height * sin), (float)(bounds.Width * sin + bounds.Height * cos));
        }

        internal static RectangleRD GetStringSize(string text, WpfFont font, double angle, LightningChart.mvkdn measure)
        {
            if (font == null)
                return RectangleRD.Empty;
            if (font.m_fontWinforms == null)
                font.CalculateWinformsFont();
            return qtdvg(text, font.m_fontWinforms, angle, measure);
        }
    }
}
