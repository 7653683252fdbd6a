// Written from its callers: 012's names of a map item's bounds and visibility (Map, Region), and the names the
// chart's map drawing and 012's Map give a city's reading and label measuring. They answer with 025's fields.
using System.IO;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Maps
{
    public partial class MapItem
    {
        /// <summary>Bounds: smallest and largest longitude (GI, MR) and latitude (NR, HI).</summary>
        internal double GI
        {
            get { return LBB; }
        }

        internal double MR
        {
            get { return MBB; }
        }

        internal double NR
        {
            get { return NBB; }
        }

        internal double HI
        {
            get { return OBB; }
        }

        /// <summary>The bounds as the region reader stores them.</summary>
        internal float m_fXMin
        {
            get { return (float)LBB; }
            set { LBB = value; }
        }

        internal float m_fXMax
        {
            get { return (float)MBB; }
            set { MBB = value; }
        }

        internal float m_fYMin
        {
            get { return (float)NBB; }
            set { NBB = value; }
        }

        internal float m_fYMax
        {
            get { return (float)OBB; }
            set { OBB = value; }
        }

        /// <summary>The item lies in the view (PR); it came into the view since the last drawing (QR).</summary>
        internal bool PR = true;
        internal bool QR;

        /// <summary>The item reached out of the view at the last drawing (011's name).</summary>
        internal bool m_bOutside
        {
            get { return RBB; }
            set { RBB = value; }
        }
    }

    public partial class City
    {
        /// <summary>Draw data of the city (released with the map's items).</summary>
        internal object A;

        /// <summary>Label bounds as 011's drawing measures them.</summary>
        internal RectangleRD measureIt;

        internal void DHD(BinaryReader reader)
        {
            MMD(reader);
        }

        /// <summary>The label is to be measured again.</summary>
        internal bool UIB
        {
            get { return UBB; }
            set { UBB = value; }
        }

        internal bool m_bNeedsMeasure
        {
            get { return UBB; }
            set { UBB = value; }
        }
    }
}
