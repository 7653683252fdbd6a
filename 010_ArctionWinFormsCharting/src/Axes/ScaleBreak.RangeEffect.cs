// Written for this build from its callers (the XY annotations' axis mapping): whether the break takes no effect in
// the axis' range.
namespace Arction.WinForms.Charting.Axes
{
    public partial class ScaleBreak
    {
        /// <summary>True when the break is off in the range min..max: disabled, outside the range, or covering all of
        /// it.</summary>
        internal bool KNE(double min, double max)
        {
            return !m_bEnabled || m_dEnd <= min || max <= m_dBegin || (m_dBegin <= min && max <= m_dEnd);
        }
    }
}
