/*
 * An overlay element that shows a string through its own text style object. Both constructors set
 * the same defaults, and changes to the text or the style are reported through
 * ChildPropertyChanged. SetSubNodeOwners links the label and its style into the owner chain.
 */
using Arction.WPF.LightningChartUltimate.TypeConverters;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Media.Animation;

namespace Arction.WPF.LightningChartUltimate.OverlayElements
{
    /// <summary>
    /// Overlay label shows text with background and border.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter)), Description("Overlay label shows text with background and border.")]
    public class OverlayLabel : OverlayElement
    {
        #region Fields

        // Text style.
        internal Titles.OverlayElementTextStyle m_textStyle;
        // Text.
        internal string m_strText = "Text";
        #endregion

        #region Public methods

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner of this object.</param>
        public OverlayLabel(IChartNode owner) : base(owner)
        {
            // Runs after the base constructor, so the text style is created with this label as its
            // owner.
            InitMembers();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public OverlayLabel()
        {
            InitMembers();
        }

        private void InitMembers()
        {
            m_textStyle = new Titles.OverlayElementTextStyle(this);
            m_strText = "Text";

            // Labels start with the text shadow turned off, whatever the style's own default is.
            m_textStyle.m_shadow.m_style = TextShadowStyle.Off;
        }

        #endregion

        #region Public Properties.

        /// <summary>
        /// Text style.
        /// </summary>
        [Description("Text style.")]
        public Titles.OverlayElementTextStyle TextStyle
        {
            get
            {
                return m_textStyle;
            }
            set
            {
                m_textStyle = value;
                // Replacing the whole style is announced with the same empty notification as a
                // text change.
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Text.
        /// </summary>
        [Description("Text."), DefaultValue("Text")]
        public string Text
        {
            get
            {
                return m_strText;
            }
            set
            {
                m_strText = value;
                // Resets the style's GC to an empty rectangle on every text change, before the
                // change is announced.
                m_textStyle.GC = Rectangle.Empty;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }
        #endregion

        #region Public methods

        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bChanged = false;

            // Adopts ownerNode only when no owner is set yet and ownerNode is not this label
            // itself.
            if ((object)ownerNode != this && this.A == null)
            {
                this.A = ownerNode;
                bChanged = true;
            }

            // The non-short-circuit |= runs every step and returns true if any of them changed an
            // owner.
            bChanged |= base.SetSubNodeOwners(ownerNode);

            bChanged |= m_textStyle.SetSubNodeOwners(this);

            return bChanged;
        }
        #endregion
    }
}
