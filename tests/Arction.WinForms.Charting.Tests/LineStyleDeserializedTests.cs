using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class LineStyleDeserializedTests
    {
        /// <summary>
        /// After deserialization the line styles' drawn ARGB (JO, not serialized) is the colour that was restored, not
        /// the class default. The styles are made without their constructors (ChartNode's type initializer stops them
        /// here) and given the restored colour as the formatter would; then their OnDeserialized step runs.
        /// </summary>
        [Fact]
        public void TheDrawnColourIsTheRestoredOne()
        {
            Color restored = Color.FromArgb(255, 10, 200, 30);
            var line = Uninitialized.Make<LineStyle>();
            line.m_color = restored;
            var line3D = Uninitialized.Make<LineStyle3D>();
            line3D.m_color = restored;
            var zoomBox = Uninitialized.Make<LineStyle3DZoomBox>();
            zoomBox.m_color = restored;

            Deserialized(line);
            Deserialized(line3D);
            Deserialized(zoomBox);

            Assert.Equal(restored.ToArgb(), line.JO);
            Assert.Equal(restored.ToArgb(), line3D.JO);
            Assert.Equal(restored.ToArgb(), zoomBox.JO);
        }

        private static void Deserialized(object style)
        {
            style.GetType().GetMethod("OnDeserialized", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(style, new object[] { new StreamingContext(StreamingContextStates.All) });
        }
    }
}
