/*
 * Pairs a string with its measured rectangle so the text and its size travel together; the
 * constructor stores both unchanged.
 */
using System.Drawing;

namespace Arction.LightningChartUltimate
{
  internal class TextWithDimensions
  {
    internal TextWithDimensions(string text, RectangleF rectTextMeasured)
    {
      this.m_strText = text;
      this.m_rectTextMeasured = rectTextMeasured;
    }
    internal string m_strText;
    internal RectangleF m_rectTextMeasured;
  }
}
