using System;
using System.Windows.Markup;
using System.Windows.Forms;

using Arction.RenderingDefinitions;
using System.ComponentModel;
using System.Drawing;




using Arction;

using Arction.Wpf.Charting.Views.View3D;

using Arction.Wpf.Charting.Series3D;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    /// Framebox that shows the 3D area we're focusing, as addition to walls. 
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Framebox that shows the 3D area we're focusing, as addition to walls. ")]
    public class FrameBox : UiSettings
    {
        #region Enumerations

        #region Styling

        /// <summary>
        /// Frame styling.
        /// </summary>
        public enum FrameBoxStyle
        {
            /// <summary>
            /// OFF
            /// </summary>
            Off,

            /// <summary>
            /// All edges.
            /// </summary>
            AllEdges
        }

        #endregion

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public FrameBox()
        {
            // Init has no body yet; it still runs here so that any setup added later applies to
            // every FrameBox constructed.
            this.Init();

        }

        #region Fields

        // Default framebox style.
        private const FrameBoxStyle DefaultStyle = FrameBoxStyle.Off;

        // Framebox style.
        private FrameBoxStyle m_eStyleInt = DefaultStyle;

        /// <summary>
        /// The line colour is stored as a packed ARGB int, not as a Color, so the renderer can pass
        /// it straight to the border draw data. The default is opaque white.
        /// </summary>
        private int m_iLineColorInt = System.Drawing.Color.White.ToArgb();

        #endregion

        #region Init and Dispose

        /// <summary>
        /// Init.
        /// </summary>
        private void Init()
        {
        }


        /// <summary>
        /// Destructor.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }


        #endregion

        #region Public methods

        /// <summary>
        /// Generates a string with details about this object.
        /// </summary>
        /// <returns>String with details.</returns>
        public override string ToString()
        {
            // String.
            return "";
        }

        #endregion
        #region Properties

        #region Misc

        /// <summary>
        /// Color of the FrameBox line color. 
        /// </summary>
        [DefaultValue(typeof(System.Windows.Media.Color), "White")]
        [Description("Color of the FrameBox line color. ")]
        public System.Windows.Media.Color LineColor
        {
            get
            {
                // The public property converts between the stored ARGB int and a WPF colour on
                // every get and set, so the int stays the single source of truth.
                return this.m_iLineColor.FromArgbToWpfColor();
            }
            set
            {
                // This goes through the internal setter, which ignores a value equal to the
                // current one and otherwise calls L().
                this.m_iLineColor = value.FromWpfMediaColorToArgb();
            }
        }

        /// <summary>
        /// Style that defines how the FrameBox is presented. 
        /// </summary>
        [DefaultValue(FrameBoxStyle.Off)]
        [Description("Style that defines how the FrameBox is presented. ")]
        public FrameBoxStyle Style
        {
            get
            {
                return this.m_eStyle;
            }
            set
            {
                this.m_eStyle = value;
            }
        }

        #endregion

        #endregion

        #region Internal properties

        internal int m_iLineColor
        {
            get
            {
                return m_iLineColorInt;
            }
            private set
            {
                // An unchanged colour returns early, so assigning the same value again does not
                // call L().
                if (m_iLineColor == value)
                {
                    return;
                }
                m_iLineColorInt = value;
                // L() runs only after the new value is stored, so anything it triggers reads the
                // updated colour.
                this.L();
            }
        }

        internal FrameBoxStyle m_eStyle
        {
            get
            {
                return m_eStyleInt;
            }
            private set
            {
                // An unchanged style returns early, so assigning the same value again does not
                // call L().
                if (m_eStyleInt == value)
                {
                    return;
                }
                m_eStyleInt = value;
                // The field is written before L() is called, so any redraw it leads to sees the
                // new style.
                this.L();
            }
        }

        #endregion


        /// <summary>The frame box settings changed: the listeners (the views drawing the frame) are told.</summary>
        internal void L()
        {
            NotifyListeners();
        }
    }
}
