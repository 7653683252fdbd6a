/*
 * Holds the display settings for polar data-cursor readouts: whether the angle and amplitude
 * labels and lines are shown, whether each label uses a dynamic or a fixed colour, the label
 * background, text and border colours, and the two dotted line styles. Colours are stored
 * internally as ColorRD and converted to or from WPF Color on every property get and set, so
 * callers only see System.Windows.Media.Color. The constructor runs Init, which sets every default
 * and creates both LineStyle children with this node as their owner. Dispose releases those
 * children and clears their fields.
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
    public class ConfigurePolar : ChartNode
    {
        //members for PropertyGrid..
        internal bool m_bAngleLabelVisible = false;
        /// <summary>
        /// Define if Angle Label is Visible
        /// </summary>
        public bool AngleLabelVisible
        {
            get
            {
                return m_bAngleLabelVisible;
            }
            set
            {
                // Plain store with no validation; this setter raises no change event itself.
                m_bAngleLabelVisible = value;
            }
        }

        /// <summary>
        /// Like the angle label flag, this false initializer is overwritten by Init in the
        /// constructor, so a new instance actually starts with the label shown.
        /// </summary>
        internal bool m_bAmplitudeLabelVisible = false;
        /// <summary>
        /// Define if Amplitude Label is Visible
        /// </summary>
        public bool AmplitudeLabelVisible
        {
            get
            {
                return m_bAmplitudeLabelVisible;
            }

            set
            {
                m_bAmplitudeLabelVisible = value;
            }
        }
        /// <summary>
        /// The false initializer does not survive construction either; Init sets both line flags to
        /// true.
        /// </summary>
        internal bool m_bAngleLineVisible = false;
        /// <summary>
        /// Define if Angle Line is Visible
        /// </summary>
        public bool AngleLineVisible
        {
            get
            {
                return m_bAngleLineVisible;
            }
            set
            {
                m_bAngleLineVisible = value;
            }
        }
        internal bool m_bAmplitudeLineVisible = false;
        /// <summary>
        /// Define if Amplitude Line is Visible
        /// </summary>
        public bool AmplitudeLineVisible
        {
            get
            {
                return m_bAmplitudeLineVisible;
            }

            set
            {
                m_bAmplitudeLineVisible = value;
            }
        }

        /// <summary>
        /// The angle label defaults to dynamic colouring, while the amplitude label below defaults
        /// to fixed colours; Init repeats these same two values.
        /// </summary>
        internal bool m_bAngleLabelDynamicColor = true;
        /// <summary>
        /// Define if Angle Label use a dynamic color or fix color. 
        /// </summary>
        public bool AngleLabelDynamicColor
        {
            get
            {
                return m_bAngleLabelDynamicColor;
            }
            set
            {
                m_bAngleLabelDynamicColor = value;
            }
        }

        internal bool m_bAmplitudeLabelDynamicColor = false;
        /// <summary>
        /// Define if Amplitude Label use a dynamic color or fix color. 
        /// </summary>
        public bool AmplitudeLabelDynamicColor
        {
            get
            {
                return m_bAmplitudeLabelDynamicColor;
            }
            set
            {
                m_bAmplitudeLabelDynamicColor = value;
            }
        }

        /// <summary>
        /// Kept as the rendering-engine ColorRD; the public property converts on each access, and
        /// Color is a struct, so editing a returned Color does not change this setting until it is
        /// assigned back.
        /// </summary>
        internal ColorRD m_AmplitudeLabelBackground = ColorRD.Black;
        /// <summary>
        /// Amplitude Label background color.
        /// </summary>
        public Color AmplitudeLabelBackground
        {
            get
            {
                return m_AmplitudeLabelBackground.ToMediaColor();
            }

            set
            {
                // The conversion happens at assignment time, so the field holds whatever ToColor
                // produces from the given WPF colour.
                m_AmplitudeLabelBackground = value.ToColor();
            }
        }


        internal ColorRD m_AmplitudeLabelForeground = ColorRD.Yellow;
        /// <summary>
        /// Amplitude Label Text Foreground
        /// </summary>
        public Color AmplitudeLabelForeground
        {
            get
            {
                return m_AmplitudeLabelForeground.ToMediaColor();
            }

            set
            {
                m_AmplitudeLabelForeground = value.ToColor();
            }
        }

        //members for PropertyGrid..
        internal ColorRD m_AngleLabelBackground = ColorRD.Black;
        /// <summary>
        /// Angle Label background color.
        /// </summary>
        public Color AngleLabelBackground
        {
            get
            {
                return m_AngleLabelBackground.ToMediaColor();
            }

            set
            {
                m_AngleLabelBackground = value.ToColor();
            }
        }

        internal ColorRD m_AngleLabelForeground = ColorRD.Yellow;
        /// <summary>
        /// Angle Label Text Foreground
        /// </summary>
        public Color AngleLabelForeground
        {
            get
            {
                return m_AngleLabelForeground.ToMediaColor();
            }

            set
            {
                m_AngleLabelForeground = value.ToColor(); 
            }
        }

        internal ColorRD m_AngleBorderColor = ColorRD.White;
        /// <summary>
        /// Angle Label border color.
        /// </summary>
        public Color AngleBorderColor
        {
            get
            {
                return m_AngleBorderColor.ToMediaColor();
            }

            set
            {
                m_AngleBorderColor = value.ToColor();
            }
        }

        internal ColorRD m_AmplitudeBorderColor = ColorRD.White;
        /// <summary>
        /// Amplitude Label border color.
        /// </summary>
        public Color AmplitudeBorderColor
        {
            get
            {
                return m_AmplitudeBorderColor.ToMediaColor();
            }

            set
            {
                m_AmplitudeBorderColor = value.ToColor();
            }
        }

        


        /// <summary>
        /// Null until Init creates it and null again after Dispose, so the property returns null on
        /// a disposed instance.
        /// </summary>
        internal LineStyle m_AmplitudeLineStyle;
        /// <summary>
        /// MeasuringLineStyle
        /// </summary>
        public LineStyle AmplitudeLineStyle
        {
            get
            {
                return m_AmplitudeLineStyle;
            }

            set
            {
                // Only the reference is swapped; the previous LineStyle is not disposed here, and
                // Dispose later disposes whichever instance is held at that moment.
                m_AmplitudeLineStyle = value;
            }
        }

        internal LineStyle m_AngleLineStyle;
        /// <summary>
        /// MeasuringLineStyle
        /// </summary>
        public LineStyle AngleLineStyle
        {
            get
            {
                return m_AngleLineStyle;
            }

            set
            {
                m_AngleLineStyle = value;
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ConfigurePolar() : this(null)
        {
        }

        /// <summary>
        /// Standard constructor. Note that this ChartNode must be defined as the child of the parent ChartNode.
        /// </summary>
        /// <param name="owner"></param>
        public ConfigurePolar(IChartNode owner) : base(owner)
		{
			// C# runs the field initializers, then the base constructor, then this body, so the
			// values Init assigns are the effective defaults.
			Init();
		}

		private void Init()
		{
            // Colour defaults are black backgrounds, yellow text and white borders for both
            // labels, matching the field initializers.
            m_AmplitudeLabelBackground = ColorRD.Black;
            m_AngleLabelBackground = ColorRD.Black;

            m_AmplitudeLabelForeground = ColorRD.Yellow;
            m_AngleLabelForeground = ColorRD.Yellow;

            m_AmplitudeBorderColor = ColorRD.White;
            m_AngleBorderColor = ColorRD.White;

            // Two separate instances, each owned by this node and dotted, so the angle and
            // amplitude lines can be restyled independently.
            m_AmplitudeLineStyle = new LineStyle(this) { Pattern = LinePattern.Dot };
            m_AngleLineStyle = new LineStyle(this) { Pattern = LinePattern.Dot };

            m_bAngleLabelDynamicColor = true;
            m_bAmplitudeLabelDynamicColor = false;

            // All four visibility flags end up true here, overriding the false initializers on
            // their fields.
            m_bAngleLabelVisible = true;
            m_bAmplitudeLabelVisible = true;
            m_bAmplitudeLineVisible = true;
            m_bAngleLineVisible = true;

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
                if(m_AmplitudeLineStyle != null)
				{
                    m_AmplitudeLineStyle.Dispose();
				}

                if (m_AngleLineStyle != null)
                {
                    m_AngleLineStyle.Dispose();
                }

            }

            // Both fields are cleared whether or not disposing is true, so no disposed style stays
            // reachable through the properties.
            m_AmplitudeLineStyle = null;
            m_AngleLineStyle = null;
            // The base class is disposed last, after this node's own children.
            base.Dispose(disposing);
		}

        /// <summary>
        /// Runs after deserialization and calls BaseInit, but not Init, so the deserialized
        /// property values are kept rather than reset to the defaults.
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
            // Returns an empty string whatever the settings are.
            string text = "";

            return text;
        }
    }
}
