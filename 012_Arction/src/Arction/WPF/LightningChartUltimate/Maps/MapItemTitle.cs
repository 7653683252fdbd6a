/*
 * Defines a map item title that builds on TitleBase and differs from it in two ways: a
 * high-contrast text shadow, and a Text property whose getter reads the stored title field
 * directly while its setter goes through the base property.
 */
using System;
using System.ComponentModel;
using System.Windows;

using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting.Maps
{
    /// <summary>
    /// City title.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("City title.")]
    public class MapItemTitle : TitleBase
    {
        public MapItemTitle()
        {
            Construct();
        }

        public MapItemTitle(IChartNode owner)
            : base(owner)
        {
            Construct();
        }
        #region Properties
        /// <summary>
        /// Title text.
        /// </summary>
        [Description("Title text.")]
        [Browsable(false)]
        public string Text
        {
            get
            {
                return m_strTitleText;
            }
            set
            {
                // Routes the write through base.Text, so whatever the base setter does when the
                // text changes still happens.
                base.Text = value;
            }
        }
        #endregion



        /// <summary>Links the title to the population category it belongs to (011's city drawing).</summary>
        internal bool AttachAssignedItems(global::A.A owner)
        {
            return TDC(owner);
        }

        #region Internal construction
        protected override void Construct()
        {
            base.Construct();

            // Runs after base.Construct, so this style replaces the base default shadow style.
            // Both constructors reach this method.
            m_shadow.m_style = TextShadowStyle.HighContrast;
        }
        #endregion
    }
}
