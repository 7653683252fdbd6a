// Written from the callers: the main control's three mini-scale drawings name the cached scale values
// (WBC..DCC, ACC, BCC), the preferred size and the line colour with other spellings.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class MiniScale
    {
        // Value range the preferred width/height covers (before rounding to a friendly value).
        internal ref double m_dRawXWidth => ref WBC;
        internal ref double cjkpy => ref WBC;
        internal ref double m_dPreferredRangeX => ref WBC;
        internal ref double m_dRawYHeight => ref XBC;
        internal ref double cjkpz => ref XBC;
        internal ref double m_dPreferredRangeY => ref XBC;

        // Friendly rounded ranges shown by the scale.
        internal ref double m_dXValue => ref YBC;
        internal ref double cjkqa => ref YBC;
        internal ref double m_dRangeX => ref YBC;
        internal ref double m_dYValue => ref ZBC;
        internal ref double cjkqb => ref ZBC;
        internal ref double m_dRangeY => ref ZBC;

        // Number formats of the ranges.
        internal ref string m_strXFormat => ref ACC;
        internal ref string cjkqc => ref ACC;
        internal ref string m_strFormatX => ref ACC;
        internal ref string m_strYFormat => ref BCC;
        internal ref string cjkqd => ref BCC;
        internal ref string m_strFormatY => ref BCC;

        // Position of the scale as axis values (NaN = placed by alignment).
        internal ref double m_dRawXCoord => ref CCC;
        internal ref double cjkqe => ref CCC;
        internal ref double m_dPositionX => ref CCC;
        internal ref double m_dRawYCoord => ref DCC;
        internal ref double cjkqf => ref DCC;
        internal ref double m_dPositionY => ref DCC;

        /// <summary>
        /// The preferred size in pixels: 025's drawing reads Width/Height, 011's m_dWidth/m_dHeight; set from a
        /// WinForms size, given as a WPF size.
        /// </summary>
        [System.Serializable]
        internal struct MiniScaleSize
        {
            internal int Width;
            internal int Height;

            internal MiniScaleSize(int width, int height)
            {
                Width = width;
                Height = height;
            }

            internal double m_dWidth
            {
                get { return Width; }
            }

            internal double m_dHeight
            {
                get { return Height; }
            }

            internal System.Windows.Size ToWpfSize()
            {
                return new System.Windows.Size(Width, Height);
            }

            public static implicit operator MiniScaleSize(System.Drawing.Size size)
            {
                return new MiniScaleSize(size.Width, size.Height);
            }
        }

        // Line colour.
        internal ColorRD m_lineMain => m_color;
        internal ColorRD cjkkl => m_color;
    }
}
