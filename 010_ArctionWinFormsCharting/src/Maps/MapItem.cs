using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// Map item.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Map item.")]
    public partial class MapItem : ChartNode, IExType2
    {
        #region members
        internal String m_strName;
        /// <summary>
        /// Left and top start at MaxValue and right and bottom at MinValue, so the first point
        /// taken with Min and Max replaces them.
        /// </summary>
        [NonSerialized]
        internal double dLeft = Double.MaxValue;
        [NonSerialized]
        internal double dRight = Double.MinValue;
        /// <summary>
        /// Double.MinValue is the most negative double, not the smallest positive one, so any real
        /// coordinate exceeds it.
        /// </summary>
        [NonSerialized]
        internal double dTop = Double.MaxValue;
        [NonSerialized]
        internal double dBottom = Double.MinValue;
        [NonSerialized]
        internal int iItemID;
        /// <summary>
        /// Is item culled.
        /// </summary>
        [NonSerialized]
        internal bool m_bCulled = true;
        [NonSerialized]
        internal bool m_bSelected;
        [NonSerialized]
        internal MapLayer.LayerType m_Type = MapLayer.LayerType.Other;
        /// <summary>
        /// Information (key, value) about this item.
        /// </summary>
        internal Dictionary<String, String> m_dictValues;
        #endregion

        #region public intermediate
        /// <summary>
        /// Constructor
        /// </summary>
        public MapItem()
        {
            // Construct is virtual, so an override runs before any derived constructor body.
            Construct();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner"></param>
        public MapItem(MapLayer owner, MapLayer.LayerType type)
            : base(owner)
        {
            Construct();
            // Construct runs before the type is set, so an override of Construct sees the default
            // Other type.
            m_Type = type;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="id">ID of item</param>
        public MapItem(MapLayer owner, MapLayer.LayerType type, int id)
            : base(owner)
        {
            Construct();
            m_Type = type;
            iItemID = id;
        }
        #endregion

        #region public implementation
        /// <summary>
        /// Get a dictionary which volutes all the properties of the specific MapItem
        /// </summary>
        /// <returns></returns>
        public Dictionary<String, String> GetInfo()
        {
            // The live dictionary is returned, not a copy, so callers' changes alter the item
            // itself.
            return (m_dictValues);
        }

        /// <summary>
        /// Dispose resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion

        #region internal implementation
        #region IExType2 Members
        void IExType2.FreeDrawData()
        {
            FreeDrawData();
        }
        #endregion

        internal virtual void FreeDrawData()
        {
        }

        /// <summary>
        /// Construct before use.
        /// </summary>
        /// 
        protected virtual void Construct()
        {
            // Every constructor calls this, so GetInfo never returns null unless an override skips
            // it.
            m_dictValues = new Dictionary<String, String>();
        }

        #endregion

        /// <summary>
        /// Name of item.
        /// </summary>
        [Description("Name of item.")]
        public String Name
        {
            get
            {
                return m_strName;
            }
            set
            {
                m_strName = value;
            }
        }
    }
}
