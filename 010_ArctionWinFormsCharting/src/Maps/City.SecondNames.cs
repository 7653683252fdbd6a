using System.IO;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// The city's record reader and label state under the names the map uses (written for this build from that
    /// caller).
    /// </summary>
    public partial class City
    {
        /// <summary>True when the label's offset is to be measured again.</summary>
        internal bool m_bRecalculateTextOffset
        {
            get { return m_dirty; }
            set { m_dirty = value; }
        }

        internal override void StreamRead(BinaryReader reader)
        {
            SetMapFileData(reader);
        }
    }
}
