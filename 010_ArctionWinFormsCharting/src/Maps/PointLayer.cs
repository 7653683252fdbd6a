/*
 * A map layer that adds a single color setting to MapLayer's items, priority and visibility.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// PointLayer.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("PointLayer.")]
    public class PointLayer : MapLayer
    {
        #region members
        /// <summary>
        /// Defaults to Color.Empty, because neither constructor here assigns it.
        /// </summary>
        internal Color m_color;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public PointLayer()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public PointLayer(Map owner)
            : base(owner)
        {
        }

        #region intrinsics

        /// <summary>
        /// Use to convert to a string
        /// </summary>
        /// <returns>string</returns>
        public override String ToString()
        {
            return "";
        }
        #endregion

        /// <summary>
        /// Main color.
        /// </summary>
        [Description("Main color.")]
        public Color Color
        {
            get
            {
                return m_color;
            }
            set
            {
                m_color = value;
                // The value is stored first, then the same change notification the MapLayer
                // setters use is raised, so a color change is handled like any other layer
                // property change.
                OnPropertyChanged(this, this, 0u, "");
            }
        }
    }
}
