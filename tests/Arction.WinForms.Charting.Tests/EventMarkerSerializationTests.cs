using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Arction.WinForms.Charting.EventMarkers;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class EventMarkerSerializationTests
    {
        /// <summary>
        /// A chart marker with its stock drag cursor goes through the binary formatter and comes back with a drag
        /// cursor. The marker is made without its constructor (which stops at the ChartNode type initializer here), so
        /// its drag cursor is set as the constructor sets it.
        /// </summary>
        [Fact]
        public void AMarkerRoundTripsThroughTheBinaryFormatter()
        {
            FieldInfo cursor = typeof(EventMarkerCommonBase<PointShapeStyle>).GetField("m_cursorDragging", BindingFlags.Instance | BindingFlags.NonPublic);
            var marker = Uninitialized.Make<ChartEventMarker>();
            cursor.SetValue(marker, Cursors.SizeWE);
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();

            formatter.Serialize(stream, marker);
            stream.Position = 0;
            var copy = (ChartEventMarker)formatter.Deserialize(stream);

            Assert.NotNull(cursor.GetValue(copy));
        }
    }
}
