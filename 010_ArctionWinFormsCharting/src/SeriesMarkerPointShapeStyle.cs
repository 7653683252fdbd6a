using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Shape style.
    /// </summary>
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [Serializable]
    [Description("Shape style.")]
    public class SeriesMarkerPointShapeStyle : PointShapeStyleBase<SeriesMarkerPointShape>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesMarkerPointShapeStyle"/> class.
        /// </summary>
        public SeriesMarkerPointShapeStyle() : this(null)
        {
            // Runs after the chained constructor has already called Constructor once, so the empty
            // body is invoked twice.
            Constructor();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesMarkerPointShapeStyle"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public SeriesMarkerPointShapeStyle(IChartNode owner) : base(owner)
        {
            // Rectangle is the default marker shape when none is given.
            this.m_enumShape = SeriesMarkerPointShape.Rectangle;
            Constructor();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesMarkerPointShapeStyle"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="shape">Shape.</param>
        /// <param name="color1">Color 1.</param>
        /// <param name="color2">Color 2.</param>
        /// <param name="color3">Color 3.</param>
        /// <param name="borderColor">Border color.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        /// <param name="borderWidth">Border width.</param>
        /// <param name="angle">Shape angle.</param>
        /// <param name="bodyThickness">Thickness of the body of the shape.</param>
        /// <param name="gradientFill">Gradient fill type.</param>
        /// <param name="linearGradientDirection">Gradient direction.</param>
        /// <param name="bitmapImage">Image for Bitmap shape.</param>
        public SeriesMarkerPointShapeStyle(IChartNode owner, SeriesMarkerPointShape shape, Color color1, Color color2,
            Color color3, Color borderColor, float width, float height, float borderWidth, float angle,
            float bodyThickness, GradientFillPoint gradientFill, Direction linearGradientDirection, Image bitmapImage) :
            base(owner, shape, color1, color2, color3, borderColor, width, height, borderWidth, angle, bodyThickness, gradientFill, linearGradientDirection, bitmapImage)
        {
        }

        private void Constructor()
        {
        }
    }
}
