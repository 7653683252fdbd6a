// Written from its callers: the legend entry's mouse tests under the names 025's 3D view (H to L, in the order the
// entry declares its tests) and 025's pie view call them, the entry's series (m_seriesConnection, Series) and the
// rectangles 012's 3D series set.
using System.Drawing;
using Arction.Wpf.Charting.Views.ViewPie3D;

namespace Arction.Wpf.Charting.Views
{
    public partial class LegendBoxMouseObject
    {
        /// <summary>The series (or pie slice) the entry stands for.</summary>
        internal object m_seriesConnection
        {
            get { return m_obj; }
        }

        internal object Series
        {
            get { return m_obj; }
        }

        /// <summary>The entry's check box and label rectangles.</summary>
        internal Rectangle RectLabelButton
        {
            get { return m_squareRect; }
            set { m_squareRect = value; }
        }

        internal Rectangle RectLegendBoxLabel
        {
            get { return m_titleRect; }
            set { m_titleRect = value; }
        }

        /// <summary>The check box and title bounds as the 3D legends' drawing sets them (011's names).</summary>
        internal Arction.RenderingDefinitions.RectangleRD vufjs
        {
            get { return new Arction.RenderingDefinitions.RectangleRD(m_squareRect.X, m_squareRect.Y, m_squareRect.Width, m_squareRect.Height); }
            set { m_squareRect = ToRectangle(value); }
        }

        internal Arction.RenderingDefinitions.RectangleRD vufjt
        {
            get { return new Arction.RenderingDefinitions.RectangleRD(m_titleRect.X, m_titleRect.Y, m_titleRect.Width, m_titleRect.Height); }
            set { m_titleRect = ToRectangle(value); }
        }

        private static Rectangle ToRectangle(Arction.RenderingDefinitions.RectangleRD rect)
        {
            return new Rectangle((int)System.Math.Round(rect.X), (int)System.Math.Round(rect.Y), (int)System.Math.Round(rect.Width), (int)System.Math.Round(rect.Height));
        }

        internal bool H(int x, int y, LegendBoxBase legendBox, ViewBase view)
        {
            return OnMouseOver(x, y, legendBox, view);
        }

        /// <summary>The pie view's names: over the entry, in its check box, in its label, and the releases there.</summary>
        internal bool IsMouseInsideBox(int x, int y, LegendBoxPie3D legendBox, ViewPie3D.ViewPie3D view)
        {
            return OnMouseOver(x, y, legendBox, view);
        }

        internal bool IsMouseInsideCheckbox(int x, int y, LegendBoxPie3D legendBox, ViewPie3D.ViewPie3D view)
        {
            return m_squareRect.Contains(x, y);
        }

        internal bool IsMouseInside(int x, int y, LegendBoxPie3D legendBox, ViewPie3D.ViewPie3D view)
        {
            // A title pressed, or clicked where it was pressed, names its slice for the title's mouse events (OnMouseDown's
            // title test).
            if (m_titleRect.Contains(x, y))
                OnMouseDown(x, y, legendBox, view);
            return m_titleRect.Contains(x, y) || m_squareRect.Contains(x, y);
        }

        /// <summary>
        /// A release in the entry (pressed there too); a release in its check box also names the slice in the legend
        /// box's MouseOverPieTitle, so the pie view toggles its explode.
        /// </summary>
        internal bool HandleCheckboxMouseUp(int x, int y, LegendBoxPie3D legendBox, ViewPie3D.ViewPie3D view)
        {
            bool handled = OnMouseClick(x, y, legendBox, view);
            if (handled && m_squareRect.Contains(x, y))
                legendBox.MouseOverPieTitle = m_obj as ViewPie3D.PieSlice;
            return handled;
        }

        internal bool HandleMouseUpInside(int x, int y, LegendBoxPie3D legendBox, ViewPie3D.ViewPie3D view)
        {
            return OnMouseClick2(x, y, legendBox, view);
        }
    }
}
