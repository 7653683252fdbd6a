// Written from its callers (the style's deserialization step): what serialization skipped is set again.
namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisTickStyle
    {
        /// <summary>The owner axis (not serialized) is taken again from the node's owner.</summary>
        private void DeserializationConstructor(AxisTickStyle style)
        {
            if (style.m_axisOwner == null)
                style.m_axisOwner = style.owner as AxisBase;
        }
    }
}
