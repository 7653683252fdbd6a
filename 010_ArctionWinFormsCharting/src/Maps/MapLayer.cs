/*
 * A named, typed layer of map items that belongs to a Map, with a draw priority and a visibility
 * flag. Each setter stores the value and then raises a change notification. Change processing runs
 * on the layer and then on each of its items. Draw data is released through two interface entry
 * points, and both reach FreeDrawData. Disposal frees draw data, disposes the items and leaves an
 * empty item array behind.
 */
using System;
using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// Layer.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Layer.")]
    public class MapLayer : ChartNode, IExType2, A.YB
    {
        /// <summary>
        /// Layer type.
        /// </summary>
        [Description("Layer type.")]
        public enum LayerType
        {
            /// <summary>
            /// City.
            /// </summary>
            [Description("City.")]
            City,
            /// <summary>
            /// Land.
            /// </summary>
            [Description("Land.")]
            Land,
            /// <summary>
            /// Lake.
            /// </summary>
            [Description("Lake.")]
            Lake,
            /// <summary>
            /// Road.
            /// </summary>
            [Description("Road.")]
            Road,
            /// <summary>
            /// River.
            /// </summary>
            [Description("River.")]
            River,
            /// <summary>
            /// Other. May contain lines or regions.
            /// </summary>
            [Description("Other. May contain lines or regions.")]
            Other,
            /// <summary>
            /// Background (the shape file converter's configuration names it).
            /// </summary>
            [Description("Background.")]
            Background,
        }

        #region members
        /// <summary>
        /// Exposed read-only through Type, which has no setter.
        /// </summary>
        internal LayerType m_layerType;

        internal String m_strName;

        internal int m_iPriority;
        internal bool m_bVisible = true;

        /// <summary>
        /// Items returns this array itself, so changes to its elements affect the layer directly.
        /// </summary>
        internal MapItem[] m_aMapItems;
        /// <summary>
        /// Back reference to the owning map, excluded from serialization and restored from the
        /// owner in InternalProcededChanges.
        /// </summary>
        [NonSerialized]
        internal Map m_map;
        #endregion

        #region public intermediate
        /// <summary>
        /// Constructor.
        /// </summary>
        public MapLayer()
        {
            Construct();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner"></param>
        public MapLayer(Map owner)
            : base(owner)
        {
            // Stored before Construct so that a derived Construct can already reach the map.
            m_map = owner;
            Construct();
        }

        /// <summary>
        /// Dispose resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Draw data is freed before the items are disposed. An empty array then replaces
                // them so that Items stays non-null after disposal.
                FreeDrawData();
                if (m_aMapItems != null)
                {
                    m_aMapItems.DisposeTable();
                }
                m_aMapItems = new MapItem[0];
            }
            // Cleared whether or not disposing is true, which drops the reference to the map.
            m_map = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Type of layer.
        /// </summary>
        [
            Description("Layer type.")]
        public LayerType Type
        {
            get
            {
                return m_layerType;
            }
        }

        /// <summary>
        /// Name of layer.
        /// </summary>
        [
        Description("Name of layer.")]
        public String Name
        {
            get
            {
                return m_strName;
            }
            set
            {
                m_strName = value;
                // The value is stored before the notification so that handlers see the new name.
                OnPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Priority. Layers with zero are drawn on top.
        /// </summary>
        [
        Description("Priority. Layers with zero are drawn on top.")]
        [DefaultValue(0)]
        public int Priority
        {
            get
            {
                return m_iPriority;
            }
            set
            {
                m_iPriority = value;
                OnPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Defines if visible.
        /// </summary>
        [
        Description("Defines if visible.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;
                OnPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Layer items.
        /// </summary>
        [
        Description("Layer items.")]
        public MapItem[] Items
        {
            get
            {
                return m_aMapItems;
            }
        }
        #endregion

        #region intrinsics

        /// <summary>
        /// Use to convert to a string
        /// </summary>
        /// <returns>string</returns>
        public override String ToString()
        {
            return "";
        }


        #region internal implementation
        internal override bool InternalProcededChanges(IExType1 sender)
        {
            bool ret2 = base.InternalProcededChanges(sender);

            // Refreshed on every pass, so it becomes null when the owner is not a Map.
            m_map = m_owner as Map;

            if (m_aMapItems != null)
            {
                for (int n = 0; n < m_aMapItems.Length; n++)
                {
                    // The results are OR-ed, so the method returns true if the base or any single
                    // item reports true. Every item is still visited after a true.
                    ret2 |= m_aMapItems[n].InternalProcededChanges(this);
                }
            }
            return (ret2);
        }

        /// <summary>
        /// An empty hook for derived layers, called by both constructors.
        /// </summary>
        protected virtual void Construct()
        {
        }

        /// <summary>
        /// Forwards to the protected FreeDrawData, which is the same target as the A.YB entry
        /// below.
        /// </summary>
        void IExType2.FreeDrawData()
        {
            FreeDrawData();
        }

        /// <summary>Releasing the layer's rendering resources frees its items' draw data.</summary>
        void A.YB.QEC()
        {
            FreeDrawData();
        }

        protected void FreeDrawData()
        {
            // Delegates to the item array's FreeTable extension; Dispose calls this before
            // DisposeTable.
            m_aMapItems.FreeTable();
        }
        #endregion
        #endregion
    }
}
