namespace Arction.Wpf.SemibindableCharting.Gdi
{
    /// <summary>
    /// Holds what a GDI drawing pass needs: where to draw, which chart supplies the drawing, and a
    /// file name when saving.
    /// </summary>
    internal class DeviceContext
    {
        // Device where we draw (printer or screen).
        internal Destination m_destination;
        // Reference to LightningChart that provides the drawing.
        internal LightningChartUltimate m_chart;
        // File name when saving a chart.
        internal string m_filename;

        // Constructor for printing or drawing.
        public DeviceContext(LightningChartUltimate parent, Destination destination)
        {
            m_destination = destination;
            m_chart = parent;
        }

        // Constructor for saving a chart.
        public DeviceContext(LightningChartUltimate parent, Destination destination, string fileName)
        {
            m_destination = destination;
            m_chart = parent;
            m_filename = fileName;
        }
    }
}
