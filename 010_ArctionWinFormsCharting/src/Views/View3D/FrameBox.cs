using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.TypeConverters;
using System;
using System.ComponentModel;
using System.Drawing;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// Framebox that shows the 3D area we're focusing, as addition to walls.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Framebox that shows the 3D area we're focusing, as addition to walls. ")]
    public class FrameBox : UiSettings
    {
        /// <summary>
        /// The colour is stored as a packed ARGB integer rather than a Color, so equality checks in
        /// m_iLineColor compare plain ints; Color.White packs to the same int whether named or not.
        /// </summary>
        private int m_iLineColorInt = Color.White.ToArgb();
        /// <summary>
        /// Color of the FrameBox line color.
        /// </summary>
        [DefaultValue(typeof(Color), "White")]
        [Description("Color of the FrameBox line color. ")]
        public Color LineColor
        {
            get
            {
                // Color.FromArgb returns an unnamed colour, so a getter result never compares
                // equal to Color.White by Color equality even when the ARGB matches.
                return Color.FromArgb(m_iLineColor);
            }
            set
            {
                m_iLineColor = value.ToArgb();
            }
        }

        private const FrameBoxStyle DefaultStyle = FrameBoxStyle.Off;
        private FrameBoxStyle m_eStyleInt = DefaultStyle;
        /// <summary>
        /// Style that defines how the FrameBox is presented.
        /// </summary>
        [DefaultValue(FrameBoxStyle.Off)]
        [Description("Style that defines how the FrameBox is presented. ")]
        public FrameBoxStyle Style
        {
            get
            {
                return m_eStyle;
            }
            set
            {
                m_eStyle = value;
            }
        }

        /// <summary>
        /// All writes go through this setter so OnPropertyModified fires only on a real change;
        /// setting the same style twice raises nothing.
        /// </summary>
        internal FrameBoxStyle m_eStyle
        {
            get
            {
                return m_eStyleInt;
            }
            private set
            {
                if (m_eStyleInt == value)
                {
                    return;
                }
                m_eStyleInt = value;
                OnPropertyModified();
            }
        }

        /// <summary>
        /// Same rule as m_eStyle: an unchanged ARGB value returns early and raises no modification.
        /// </summary>
        internal int m_iLineColor
        {
            get
            {
                return m_iLineColorInt;
            }
            private set
            {
                if (m_iLineColor == value)
                {
                    return;
                }
                m_iLineColorInt = value;
                OnPropertyModified();
            }
        }

        public FrameBox()
        {
            Init();
        }

        private void Init()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Style to define how the frame box is presented. 
        /// </summary>
        public enum FrameBoxStyle
        {
            /// <summary>
            /// Frame box is not shown. 
            /// </summary>
            Off = 0,
            /// <summary>
            /// All edges of the 3D area are high lighted.
            /// </summary>
            AllEdges = 1,
        }
    
        /// <summary>The receivers of the settings hear of the change.</summary>
        private void OnPropertyModified()
        {
            NotifyReceivers();
        }
    }
}
