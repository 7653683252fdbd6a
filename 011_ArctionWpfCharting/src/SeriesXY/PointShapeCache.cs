/*
 * Stores the settings of a point shape: size, three colors, gradient, border, shape kind, a bitmap
 * with alpha and tint, two flags and a scale. Colors exist as ColorRD fields and as WPF media
 * color fields. Only the parameterless constructor sets media colors, taking mediaColor1 to
 * mediaColor3 from a helper given color1 to color3. The border and tint media colors are set by no
 * constructor. Field initializers run for every constructor, so any field a constructor doesn't
 * assign keeps its initializer default.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting.SeriesXY
{
	internal class PointShapeCache
	{
		public PointShapeCache()
		{
			// This runs after the field initializers, so the helper receives White, Gray and Black
			// as color1 to color3.
			this.mediaColor1 = ExtensionsClass.qiqsd(this.color1);
			this.mediaColor2 = ExtensionsClass.qiqsd(this.color2);
			this.mediaColor3 = ExtensionsClass.qiqsd(this.color3);
		}

		public PointShapeCache(double width, double height, ColorRD color1, ColorRD color2, ColorRD color3, double angle, Direction gradientDirection, GradientFillPoint gradientFillPoint, double borderWidth, ColorRD borderColor, Shape shape, IBitmapData bitmapImage, int bitmapAlphaLevel, ColorRD bitmapTintColor, bool option1Enabled, bool option2Enabled, double scale)
		{
			this.width = width;
			this.height = height;
			this.color1 = color1;
			this.color2 = color2;
			this.color3 = color3;
			this.angle = angle;
			this.gradientDirection = gradientDirection;
			this.gradientFillPoint = gradientFillPoint;
			this.borderWidth = borderWidth;
			this.borderColor = borderColor;
			this.shape = shape;
			this.bitmapImage = bitmapImage;
			this.bitmapAlphaLevel = bitmapAlphaLevel;
			this.bitmapTintColor = bitmapTintColor;
			this.option1Enabled = option1Enabled;
			this.option2Enabled = option2Enabled;
			this.scale = scale;
		}

		/// <summary>
		/// Only these five fields are set. Every other field keeps its initializer, for example
		/// scale 1.0, bitmapAlphaLevel 255 and a border of black at alpha 128. All media colors
		/// stay default.
		/// </summary>
		public PointShapeCache(ColorRD color1, GradientFillPoint gradientFillPoint, Shape shape, double width, double height)
		{
			this.color1 = color1;
			this.gradientFillPoint = gradientFillPoint;
			this.shape = shape;
			this.width = width;
			this.height = height;
		}

		internal Color mediaColor1;

		internal Color mediaColor2;

		internal Color mediaColor3;

		internal double angle;

		internal double borderWidth;

		internal Color mediaBorderColor;

		internal Shape shape;

		[NonSerialized]
		internal IBitmapData bitmapImage;

		internal Color mediaBitmapTintColor;

		internal int extraValue1;

		internal int extraValue2;

		/// <summary>
		/// The default size is 5 by 5, which the parameterless constructor keeps.
		/// </summary>
		internal double width = 5.0;

		internal double height = 5.0;

		/// <summary>
		/// Unlike the media color fields, the ColorRD fields are marked NonSerialized.
		/// </summary>
		[NonSerialized]
		internal ColorRD color1 = ColorRD.White;

		[NonSerialized]
		internal ColorRD color2 = ColorRD.Gray;

		[NonSerialized]
		internal ColorRD color3 = ColorRD.Black;

		internal Direction gradientDirection = Direction.Down;

		internal GradientFillPoint gradientFillPoint = GradientFillPoint.Edge;

		[NonSerialized]
		internal ColorRD borderColor = ColorRD.FromArgb(128, ColorRD.Black);

		internal int bitmapAlphaLevel = 255;

		[NonSerialized]
		internal ColorRD bitmapTintColor = ColorRD.White;

		internal bool option1Enabled = true;

		internal bool option2Enabled = true;

		internal double scale = 1.0;
	}
}
