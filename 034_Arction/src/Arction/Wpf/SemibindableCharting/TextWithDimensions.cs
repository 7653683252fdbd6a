namespace Arction.Wpf.SemibindableCharting
{
    using System.Drawing;
    /// <summary>
    /// Represents text, rect combination.
    /// </summary>
    internal class TextWithDimensions
    {
        internal string m_strText;
        internal RectangleF m_rectTextMeasured;

        internal TextWithDimensions(string text, RectangleF rectTextMeasured)
        {
            m_strText = text;
            m_rectTextMeasured = rectTextMeasured;
        }
    }
}
