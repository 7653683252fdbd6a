using System.Runtime.Serialization;
using Xunit;

namespace Arction.Wpf.Charting.Tests
{
    /// <summary>
    /// A label switched back to automatic placement forgets its old locations and is marked to be added and updated
    /// by the next render (m_shouldAddNextRender 1). The label is made without its constructor, which reads the
    /// related series of its text item.
    /// </summary>
    public class PlacementAutomaticLabelTests
    {
        [Fact]
        public void ALabelSetBackToAutomaticIsUpdatedByTheNextRender()
        {
            PlacementAutomaticLabel label = (PlacementAutomaticLabel)FormatterServices.GetUninitializedObject(typeof(PlacementAutomaticLabel));
            label.m_markLocations = new PointDouble2D[] { new PointDouble2D(1, 2) };

            label.InternalSetAutomatic();

            Assert.Null(label.m_markLocations);
            Assert.Equal(1, label.m_shouldAddNextRender);
        }
    }
}
