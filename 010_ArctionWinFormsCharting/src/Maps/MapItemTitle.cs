/*
 * A title for a single map item that replaces TitleBase defaults with a high-contrast text shadow
 * and the map item title color.
 */
using System;
using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Titles;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// City title.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("City title.")]
    public class MapItemTitle : TitleBase
    {
        #region public intermediate
        /// <summary>
        /// Constructor.
        /// </summary>
        public MapItemTitle()
        {
            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public MapItemTitle(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The getter reads the stored text directly, but the setter writes through base.Text, so
        /// the base setter's side effects still run.
        /// </summary>
        [Browsable(false)]
        [Description("Title text.")]
        public new String Text
        {
            get
            {
                return m_strTitleText;
            }
            set
            {
                base.Text = value;
            }
        }
        #endregion

        #region internal implementation
        protected override void Construct()
        {
            // The base defaults are set first so that the two lines below override them.
            base.Construct();
            m_shadow.m_style = TextShadowStyle.HighContrast;
            m_color = Arction.WinForms.Charting.DefaultColors.MapItemTitle;
        }
        #endregion
    }
}
