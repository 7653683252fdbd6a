/*
 * Fixes the generic shape style to the Shape enumeration and adds only constructors. The full
 * constructor hands every argument to the base, which applies them through Design. The constructor
 * that takes a parent goes through the base constructor that advances the shared item counter,
 * then sets the shape to Rectangle. The parameterless constructor chains to it with null.
 */
#region Using directives
using System;
using System.Drawing;
using System.ComponentModel;

using Arction.WinForms.Charting.Axes;
using A;
using System.Drawing.Imaging;
using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;
#endregion

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Shape style.
    /// This is that style which is passed to shape marker renderer.
	/// </summary>
	[Serializable]
    [Description("Shape style.")]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    public partial class PointShapeStyle:PointShapeStyleBase<Shape>
	{
        #region PointShapeStyle(IChartNode owner, Shape shape, Color color1, Color color2, Color color3, Color borderColor, float width, float height, float borderWidth, float angle, float bodyThickness, GradientFillPoint gradientFill, Direction linearGradientDirection, Image bitmapImage)
        /// <summary>
        /// This calls the base full constructor, which calls ChartNode's constructor directly, so
        /// it neither advances s_iItemCounter nor calls Constructor.
        /// </summary>
        public PointShapeStyle(IChartNode owner, Shape shape, Color color1, Color color2, Color color3, Color borderColor, float width, float height, float borderWidth, float angle, float bodyThickness, GradientFillPoint gradientFill, Direction linearGradientDirection, Image bitmapImage)
            : base(owner, shape, color1, color2, color3, borderColor, width, height, borderWidth, angle, bodyThickness, gradientFill, linearGradientDirection, bitmapImage)
        {
        }
        #endregion
        #region Public PointShapeStyle()
        /// <summary>
        /// Point Shape constructor.
        /// </summary>
        public PointShapeStyle()
            : this(null)
        {
            // Constructor already ran inside this(null), so on this path it runs twice; its body
            // is empty, so the second call has no effect.
            Constructor();
        }
        #endregion
        #region Public PointShapeStyle(IChartNode parent)
        /// <summary>
        /// Point Shape constructor.
        /// </summary>
        /// <param name="parent"></param>
        public PointShapeStyle(IChartNode parent)
            : base(parent)
        {
            // Rectangle replaces the enum field's default value on every path except the full
            // constructor, where the shape argument is used instead.
            this.m_enumShape = Shape.Rectangle;
            Constructor();
        }
        #endregion
        #region private void Constructor()
        private void Constructor()
        {
        }
        #endregion
    }
}
