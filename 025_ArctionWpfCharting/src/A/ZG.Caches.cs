// Written from its callers (025's palette legend drawing has a text's measured rectangle written through m_rectFRect).
namespace A
{
    internal partial class ZG
    {
        internal ref System.Drawing.RectangleF m_rectFRect => ref C;
    }
}
