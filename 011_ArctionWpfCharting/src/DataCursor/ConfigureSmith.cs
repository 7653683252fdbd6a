/*
 * Holds the display settings for Smith-chart data-cursor readouts: whether the real and imaginary
 * labels and lines are shown, whether each label uses a dynamic or a fixed colour, the label
 * background, text and border colours, and the two dotted line styles. Each colour property
 * converts between the stored ColorRD and WPF Color on every get and set. The constructor runs
 * Init, which assigns every default, all of them equal to the field initializers, and creates both
 * LineStyle children owned by this node. Dispose releases those children and clears their fields.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;
using Microsoft.Win32;
using System.Runtime.Serialization;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting.DataCursor
{
	/// <summary>
	/// Result table showing information about the closest data value.
	/// </summary>
	[TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
	[Description("Result table showing information about the closest data value."), Serializable]
    public class ConfigureSmith : ChartNode
    {
        //members for PropertyGrid..
        internal bool m_bRealLabelVisible = true;
        /// <summary>
        /// Define if Real Label is Visible
        /// </summary>
        public bool RealLabelVisible
        {
            get
            {
                return m_bRealLabelVisible;
            }
            set
            {
                // Plain store with no validation; this setter raises no change event itself.
                m_bRealLabelVisible = value;
            }
        }

        /// <summary>
        /// The property is named ImaginaryLabelVisible, while the field keeps the shorter Img
        /// prefix used by all the imaginary-part members in this class.
        /// </summary>
        internal bool m_bImgLabelVisible = true;
        /// <summary>
        /// Define if Imaginary Label is Visible
        /// </summary>
        public bool ImaginaryLabelVisible
        {
            get
            {
                return m_bImgLabelVisible;
            }

            set
            {
                m_bImgLabelVisible = value;
            }
        }
        /// <summary>
        /// Unlike the polar settings, these visibility initializers already match what Init
        /// assigns, so every label and line starts visible.
        /// </summary>
        internal bool m_bRealLineVisible = true;
        /// <summary>
        /// Define if Real Line is Visible
        /// </summary>
        public bool RealLineVisible
        {
            get
            {
                return m_bRealLineVisible;
            }
            set
            {
                m_bRealLineVisible = value;
            }
        }
        internal bool m_bImgLineVisible = true;
        /// <summary>
        /// Define if Imaginary Line is Visible
        /// </summary>
        public bool ImaginaryLineVisible
        {
            get
            {
                return m_bImgLineVisible;
            }

            set
            {
                m_bImgLineVisible = value;
            }
        }

        /// <summary>
        /// Both the real and the imaginary label default to fixed colours, here and again in Init.
        /// </summary>
        internal bool m_bRealLabelDynamicColor = false;
        /// <summary>
        /// Define if Real Label use a dynamic color or fix color. 
        /// </summary>
        public bool RealLabelDynamicColor
        {
            get
            {
                return m_bRealLabelDynamicColor;
            }
            set
            {
                m_bRealLabelDynamicColor = value;
            }
        }

        internal bool m_bImgLabelDynamicColor = false;
        /// <summary>
        /// Define if Imaginary Label use a dynamic color or fix color. 
        /// </summary>
        public bool ImaginaryLabelDynamicColor
        {
            get
            {
                return m_bImgLabelDynamicColor;
            }
            set
            {
                m_bImgLabelDynamicColor = value;
            }
        }

        /// <summary>
        /// Kept as the rendering-engine ColorRD; because Color is a struct, changing a returned
        /// value has no effect until it is assigned back through the setter.
        /// </summary>
        internal ColorRD m_ImgLabelBackground = ColorRD.Black;
        /// <summary>
        /// Imaginary Label background color.
        /// </summary>
        public Color ImaginaryLabelBackground
        {
            get
            {
                return m_ImgLabelBackground.ToMediaColor();
            }

            set
            {
                // The conversion happens at assignment, so the field holds whatever ToColor
                // returns for the given WPF colour.
                m_ImgLabelBackground = value.ToColor();
            }
        }


        internal ColorRD m_ImgLabelForeground = ColorRD.Yellow;
        /// <summary>
        /// Imaginary Label Text Foreground
        /// </summary>
        public Color ImaginaryLabelForeground
        {
            get
            {
                return m_ImgLabelForeground.ToMediaColor();
            }

            set
            {
                m_ImgLabelForeground = value.ToColor();
            }
        }

        //members for PropertyGrid..
        internal ColorRD m_RealLabelBackground = ColorRD.Black;
        /// <summary>
        /// Real Label background color.
        /// </summary>
        public Color RealLabelBackground
        {
            get
            {
                return m_RealLabelBackground.ToMediaColor();
            }

            set
            {
                m_RealLabelBackground = value.ToColor();
            }
        }

        internal ColorRD m_RealLabelForeground = ColorRD.Yellow;
        /// <summary>
        /// Real Label Text Foreground
        /// </summary>
        public Color RealLabelForeground
        {
            get
            {
                return m_RealLabelForeground.ToMediaColor();
            }

            set
            {
                m_RealLabelForeground = value.ToColor(); 
            }
        }

        internal ColorRD m_RealBorderColor = ColorRD.White;
        /// <summary>
        /// Real Label border color.
        /// </summary>
        public Color RealBorderColor
        {
            get
            {
                return m_RealBorderColor.ToMediaColor();
            }

            set
            {
                m_RealBorderColor = value.ToColor();
            }
        }

        internal ColorRD m_ImgBorderColor = ColorRD.White;
        /// <summary>
        /// Imaginary Label border color.
        /// </summary>
        public Color ImaginaryBorderColor
        {
            get
            {
                return m_ImgBorderColor.ToMediaColor();
            }

            set
            {
                m_ImgBorderColor = value.ToColor();
            }
        }

        


        /// <summary>
        /// Null until Init runs and null again after Dispose, so this property returns null on a
        /// disposed instance.
        /// </summary>
        internal LineStyle m_ImgLineStyle;
        /// <summary>
        /// MeasuringLineStyle
        /// </summary>
        public LineStyle ImaginaryLineStyle
        {
            get
            {
                return m_ImgLineStyle;
            }

            set
            {
                // Only the reference changes; the old LineStyle is not disposed here, and Dispose
                // later handles whichever instance is held at that time.
                m_ImgLineStyle = value;
            }
        }

        internal LineStyle m_RealLineStyle;
        /// <summary>
        /// MeasuringLineStyle
        /// </summary>
        public LineStyle RealLineStyle
        {
            get
            {
                return m_RealLineStyle;
            }

            set
            {
                m_RealLineStyle = value;
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ConfigureSmith() : this(null)
        {
        }

        /// <summary>
        /// Standard constructor. Note that this ChartNode must be defined as the child of the parent ChartNode.
        /// </summary>
        /// <param name="owner"></param>
        public ConfigureSmith(IChartNode owner) : base(owner)
		{
			// Init runs after the field initializers and the base constructor, so its assignments
			// are the final defaults.
			Init();
		}

		private void Init()
		{
            // Black backgrounds, yellow text and white borders for both labels, the same values as
            // the field initializers.
            m_ImgLabelBackground = ColorRD.Black;
            m_RealLabelBackground = ColorRD.Black;

            m_ImgLabelForeground = ColorRD.Yellow;
            m_RealLabelForeground = ColorRD.Yellow;

            m_ImgBorderColor = ColorRD.White;
            m_RealBorderColor = ColorRD.White;

            // Separate dotted instances owned by this node let the imaginary and real lines be
            // styled independently.
            m_ImgLineStyle = new LineStyle(this) { Pattern = LinePattern.Dot };
            m_RealLineStyle = new LineStyle(this) { Pattern = LinePattern.Dot };

            m_bRealLabelDynamicColor = false;
            m_bImgLabelDynamicColor = false;

            // All four visibility flags are set to true, repeating their initializer values.
            m_bRealLabelVisible = true;
            m_bImgLabelVisible = true;
            m_bImgLineVisible = true;
            m_bRealLineVisible = true;

            BaseInit();
        }

        void BaseInit()
		{
		}

		internal void MyInit(fxpkj chartX)
		{

		}

		protected override void Dispose(bool disposing)
		{
			// The child line styles are disposed only when disposing is true.
			if (disposing)
			{
                if(m_ImgLineStyle != null)
				{
                    m_ImgLineStyle.Dispose();
				}

                if (m_RealLineStyle != null)
                {
                    m_RealLineStyle.Dispose();
                }

            }

            // Both fields are cleared whether or not disposing is true, so neither property hands
            // out a disposed style afterwards.
            m_ImgLineStyle = null;
            m_RealLineStyle = null;
            // The base class is disposed after this node's children.
            base.Dispose(disposing);
		}

        /// <summary>
        /// Runs after deserialization and calls BaseInit, but not Init, so the deserialized values
        /// are not reset to the defaults.
        /// </summary>
        [OnDeserialized]
        void Serialized_OnDeserialized(StreamingContext context)
        {
            BaseInit();

        }

        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>
        /// </returns>
        public override string ToString()
        {
            // Returns an empty string regardless of the settings.
            string text = "";

            return text;
        }
    }
}
