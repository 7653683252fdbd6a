/*
 * Holds the line style and label text style that a map uses for lines, each created with this node
 * as its owner. Both constructors run Construct, so the two styles exist as soon as the object
 * does. The property setters pass the new style to a private setter, which either reparents it to
 * this node or, on null, builds a default, and then raise a change notification with flag 16384.
 * Dispose releases both styles, and setParent recreates any missing style before reparenting both.
 */
using System;
using System.ComponentModel;

using Arction.WinForms.Charting.TypeConverters;


namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// Line Options.
    /// </summary>
    [Serializable()]
    [Description("Line Options.")]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public class LineOptions : ChartNode
    {
        #region private fields

        /// <summary>
        /// Line style.
        /// </summary>
        internal LineStyle m_lineStyle;

        /// <summary>
        /// Item name text style.
        /// </summary>
        internal MapItemTitle m_itemNameTextStyle;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public LineOptions()
        {
            // Construct myself.
            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public LineOptions(Map owner)
            : base(owner)
        {
            // Construct myself.
            Construct();
        }

        #endregion

        #region method

        /// <summary>
        /// Construct.
        /// </summary>
        protected virtual void Construct()
        {
            // Create sub-objects.
            CreateLineStyle();
            // Both sub-objects are built here with this node as their owner, so LineStyle and
            // LabelStyle do not return null on a newly constructed instance.
            CreateTextStyle();
        }

        #endregion

        #region properties

        /// <summary>
        /// Line style.
        /// </summary>
        [Description("Line style.")]
        public LineStyle LineStyle
        {
            get
            {
                return m_lineStyle;
            }
            set
            {
                setLineStyle(value);
                // The notification is raised only after the style is stored and parented, so
                // listeners see the new style; null input also notifies, after a default has been
                // substituted.
                notifyEvent(this, this, 16384u, "");
            }
        }

        /// <summary>
        /// Label style.
        /// </summary>
        [Description("Label style.")]
        public MapItemTitle LabelStyle
        {
            get
            {
                return m_itemNameTextStyle;
            }
            set
            {
                setTextStyle(value);
                notifyEvent(this, this, 16384u, "");
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Set line style.
        /// </summary>
        private void setLineStyle(LineStyle lncs)
        {
            m_lineStyle = lncs;
            // Assigning null does not leave the field empty: it is replaced by a new default
            // LineStyle owned by this node, while a non-null style is attached to this node.
            if (m_lineStyle != null)
            {
                m_lineStyle.setParent(this);
            }
            else
            {
                CreateLineStyle();
            }
        }

        /// <summary>
        /// Set text style.
        /// </summary>
        private void setTextStyle(MapItemTitle ts)
        {
            m_itemNameTextStyle = ts;
            if (m_itemNameTextStyle != null)
            {
                m_itemNameTextStyle.setParent(this);
            }
            else
            {
                // Null is handled as for the line style, so LabelStyle stays non-null after any
                // assignment.
                CreateTextStyle();
            }
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Sub-objects are disposed only when disposing is true, but both fields are nulled on
            // either path before the base class runs.
            if (disposing)
            {
                // Dispose sub-objects.
                if (m_lineStyle != null)
                {
                    m_lineStyle.Dispose();
                }
                if (m_itemNameTextStyle != null)
                {
                    m_itemNameTextStyle.Dispose();
                }
            }

            // Null.
            m_lineStyle = null;
            m_itemNameTextStyle = null;

            // Parent.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Create line style.
        /// </summary>
        private void CreateLineStyle()
        {
            m_lineStyle = new LineStyle(this);
        }

        /// <summary>
        /// Create text style.
        /// </summary>
        private void CreateTextStyle()
        {
            m_itemNameTextStyle = new MapItemTitle(this);
        }

        /// <summary>
        /// String.
        /// </summary>
        public override string ToString()
        {
            // Returns an empty string instead of the type name that Object.ToString would give.
            return "";
        }
        #endregion


        #region notifyEvents

        internal override bool setParent(A.JE parent)
        {
            bool bRval = base.setParent(parent);
            // Either style can be null here, for example after Dispose, so each missing one is
            // recreated before both are reparented.
            if (m_lineStyle == null)
            {
                m_lineStyle = new LineStyle(this);
            }
            if (m_itemNameTextStyle == null)
            {
                m_itemNameTextStyle = new MapItemTitle(this);
            }
            // The non-short-circuit | makes all three setParent calls run, and the result is true
            // if any of them returned true.
            return bRval | m_lineStyle.setParent(this) | m_itemNameTextStyle.setParent(this);
        }
        #endregion

    }
}
