// Written for this build from its callers (the automatic title placement, AutoLabelLocator): an item the placement
// must not move (a title drawn at its place, or the item a title labels), with its text, font, colour, centre and
// size.
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Titles;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    internal class SWINonMovableRectangleData
    {
        internal object m_item;
        internal TitleBase m_title;
        internal string m_titleText;
        internal PointFloat m_pointCenterCoords;
        internal Font m_titleFont;
        internal Color m_titleColor;
        internal Alignment m_alignmentX;
        internal Alignment m_alignmentY;
        internal double m_rotationAngleDegrees;
        internal SizeF m_size;

        /// <summary>The item at the given centre; its size is the given rectangle's.</summary>
        internal SWINonMovableRectangleData(object item, TitleBase title, string titleText, PointFloat centerCoords, Font titleFont,
            Color titleColor, Alignment alignmentX, Alignment alignmentY, double rotationAngleDegrees, ref RectangleF rect)
        {
            m_item = item;
            m_title = title;
            m_titleText = titleText;
            m_pointCenterCoords = centerCoords;
            m_titleFont = titleFont;
            m_titleColor = titleColor;
            m_alignmentX = alignmentX;
            m_alignmentY = alignmentY;
            m_rotationAngleDegrees = rotationAngleDegrees;
            m_size = new SizeF(rect.Width, rect.Height);
        }
    }
}
