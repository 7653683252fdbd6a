using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Series point with error tolerance.
    /// </summary>
    [Serializable]
    [Description("Series point with error tolerance.")]
    public struct SeriesErrorPoint : IColorArgbPoint, IColoredPoint
    {
        /// <summary>
        /// X value.
        /// </summary>
        [Description("X value.")]
        public double X;

        /// <summary>
        /// Y value.
        /// </summary>
        [Description("Y value.")]
        public double Y;

        /// <summary>
        /// Colour stored as a packed ARGB int. The value 0 marks points that were built without a
        /// colour.
        /// </summary>
        private int m_iColor;

        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// X amount to X-axis negative direction.
        /// </summary>
        [Description("X amount to X-axis negative direction.")]
        public double ErrorXMinus;

        /// <summary>
        /// X amount to X-axis positive direction.
        /// </summary>
        [Description("X amount to X-axis positive direction.")]
        public double ErrorXPlus;

        /// <summary>
        /// Y amount to Y-axis negative direction.
        /// </summary>
        [Description("Y amount to Y-axis negative direction.")]
        public double ErrorYMinus;

        /// <summary>
        /// Y amount to Y-axis positive direction.
        /// </summary>
        [Description("Y amount to Y-axis positive direction.")]
        public double ErrorYPlus;

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesErrorPoint"/> struct.
        /// </summary>
        public SeriesErrorPoint(double x, double y, double errorXMinus, double errorXPlus, double errorYMinus, double errorYPlus)
        {
            X = x;
            Y = y;
            ErrorXMinus = errorXMinus;
            ErrorXPlus = errorXPlus;
            ErrorYMinus = errorYMinus;
            ErrorYPlus = errorYPlus;
            Tag = null;
            // Left at 0 when no colour is given; the packed value then reads back through
            // IntToColor.
            m_iColor = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesErrorPoint"/> struct.
        /// </summary>
        public SeriesErrorPoint(double x, double y, double errorXMinus, double errorXPlus, double errorYMinus, double errorYPlus, System.Drawing.Color color)
        {
            X = x;
            Y = y;
            ErrorXMinus = errorXMinus;
            ErrorXPlus = errorXPlus;
            ErrorYMinus = errorYMinus;
            ErrorYPlus = errorYPlus;
            Tag = null;
            // Stored as ARGB, so the colour's name is lost and only its channel values remain.
            m_iColor = color.ToArgb();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesErrorPoint"/> struct.
        /// </summary>
        public SeriesErrorPoint(double x, double y, double errorXMinus, double errorXPlus, double errorYMinus, double errorYPlus, object tag)
        {
            X = x;
            Y = y;
            ErrorXMinus = errorXMinus;
            ErrorXPlus = errorXPlus;
            ErrorYMinus = errorYMinus;
            ErrorYPlus = errorYPlus;
            Tag = tag;
            m_iColor = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesErrorPoint"/> struct.
        /// </summary>
        public SeriesErrorPoint(double x, double y, double errorXMinus, double errorXPlus, double errorYMinus, double errorYPlus, object tag, System.Drawing.Color color)
        {
            X = x;
            Y = y;
            ErrorXMinus = errorXMinus;
            ErrorXPlus = errorXPlus;
            ErrorYMinus = errorYMinus;
            ErrorYPlus = errorYPlus;
            Tag = tag;
            m_iColor = color.ToArgb();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesErrorPoint"/> struct.
        /// </summary>
        public SeriesErrorPoint(double x, double y)
        {
            X = x;
            Y = y;
            // Zero error on every side, so the point carries no tolerance.
            ErrorXMinus = 0;
            ErrorXPlus = 0;
            ErrorYMinus = 0;
            ErrorYPlus = 0;
            Tag = null;
            m_iColor = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesErrorPoint"/> struct.
        /// </summary>
        public SeriesErrorPoint(double x, double y, System.Drawing.Color color)
        {
            X = x;
            Y = y;
            ErrorXMinus = 0;
            ErrorXPlus = 0;
            ErrorYMinus = 0;
            ErrorYPlus = 0;
            Tag = null;
            m_iColor = color.ToArgb();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesErrorPoint"/> struct.
        /// </summary>
        public SeriesErrorPoint(double x, double y, object tag)
        {
            X = x;
            Y = y;
            ErrorXMinus = 0;
            ErrorXPlus = 0;
            ErrorYMinus = 0;
            ErrorYPlus = 0;
            Tag = tag;
            m_iColor = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesErrorPoint"/> struct.
        /// </summary>
        public SeriesErrorPoint(double x, double y, object tag, System.Drawing.Color color)
        {
            X = x;
            Y = y;
            ErrorXMinus = 0;
            ErrorXPlus = 0;
            ErrorYMinus = 0;
            ErrorYPlus = 0;
            Tag = tag;
            m_iColor = color.ToArgb();
        }

        /// <summary>
        /// Get/set color.
        /// </summary>
        public System.Drawing.Color PointColor
        {
            get
            {
                // Unpacks the stored int. A point created with default(SeriesErrorPoint) also
                // holds 0 here.
                return ExtensionsClass.IntToColor(m_iColor);
            }
            set
            {
                m_iColor = value.ToArgb();
            }
        }

        /// <summary>
        /// Gives renderers the raw packed value without building a Color.
        /// </summary>
        int IColorArgbPoint.ColorArgb { get { return m_iColor; } }

        /// <summary>
        /// ToString.
        /// </summary>
        public override string ToString()
        {
            // Always returns an empty string rather than the field values.
            return "";
        }
    }
}
