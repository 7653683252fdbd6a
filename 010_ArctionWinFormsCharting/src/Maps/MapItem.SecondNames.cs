using System.IO;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// The map item's bounds and state under the names the map, its items of other builds and the XY view use
    /// (written for this build from those callers): forwarders to the fields of MapItem, and whether the item has
    /// turned visible since its draw data was made.
    /// </summary>
    public partial class MapItem
    {
        /// <summary>Set when the item turns visible; the render side resets it after making its draw data.</summary>
        internal bool VPB;

        /// <summary>The item's bounds: longitude (LOB, MOB) and latitude (NOB, OOB).</summary>
        internal double LOB
        {
            get { return dLeft; }
            set { dLeft = value; }
        }

        internal double MOB
        {
            get { return dRight; }
            set { dRight = value; }
        }

        internal double NOB
        {
            get { return dTop; }
            set { dTop = value; }
        }

        internal double OOB
        {
            get { return dBottom; }
            set { dBottom = value; }
        }

        internal double MinX
        {
            get { return dLeft; }
            set { dLeft = value; }
        }

        internal double MaxX
        {
            get { return dRight; }
            set { dRight = value; }
        }

        internal double MinY
        {
            get { return dTop; }
            set { dTop = value; }
        }

        internal double MaxY
        {
            get { return dBottom; }
            set { dBottom = value; }
        }

        internal double m_dMinLongitude
        {
            get { return dLeft; }
            set { dLeft = value; }
        }

        internal double m_dMaxLongitude
        {
            get { return dRight; }
            set { dRight = value; }
        }

        internal double m_dMinLatitude
        {
            get { return dTop; }
            set { dTop = value; }
        }

        internal double m_dMaxLatitude
        {
            get { return dBottom; }
            set { dBottom = value; }
        }

        /// <summary>True while the item lies in the view (it is not culled).</summary>
        internal bool UPB
        {
            get { return !m_bCulled; }
            set { m_bCulled = !value; }
        }

        /// <summary>Drops the item's cached draw items; the kinds that cache any override it.</summary>
        internal virtual void CleanCache()
        {
            // Only a line caches draw items (its override); cities and regions keep none here.
        }

        /// <summary>Reads the item from a map file; each kind reads its own record.</summary>
        internal virtual void StreamRead(BinaryReader reader)
        {
            // Every kind of item in a map file (city, line, region) reads its own record in its override.
        }
    }
}
