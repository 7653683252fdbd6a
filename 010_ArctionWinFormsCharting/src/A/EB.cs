using System.Drawing;

namespace A
{
    /// <summary>
    /// Default fonts of the chart elements (written for this build from its uses): C makes a new font for the
    /// element kind, which the element owns and disposes. Sans serif; the sizes and styles are those the older
    /// build of this chart (004) gives the same elements.
    /// </summary>
    internal static class EB
    {
        internal static Font C(DB element)
        {
            switch (element)
            {
                case DB.GC: return New(8f, FontStyle.Bold);
                case DB.HC: return New(8f, FontStyle.Bold);
                case DB.IC: return New(9f, FontStyle.Bold);
                case DB.JC: return New(10f, FontStyle.Bold);
                case DB.KC: return New(11f, FontStyle.Bold);
                case DB.LC: return New(12f, FontStyle.Bold);
                case DB.EC: return New(10f, FontStyle.Bold);
                case DB.IB: return New(12f, FontStyle.Regular);
                case DB.MC: return New(12f, FontStyle.Bold);
                case DB.NC: return New(10f, FontStyle.Italic);
                case DB.OC: return New(9f, FontStyle.Italic);
                case DB.PC: return New(9f, FontStyle.Italic);
                case DB.QC: return New(8f, FontStyle.Regular);
                case DB.SC: return New(8f, FontStyle.Regular);
                case DB.U: return New(9f, FontStyle.Regular);
                case DB.GB: return New(9f, FontStyle.Regular);
                case DB.YB: return New(14f, FontStyle.Bold);
                default: return New(10f, FontStyle.Regular);
            }
        }

        private static Font New(float size, FontStyle style)
        {
            return new Font(FontFamily.GenericSansSerif, size, style);
        }
    }
}
