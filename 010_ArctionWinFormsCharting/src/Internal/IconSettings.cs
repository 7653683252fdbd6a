/*
 * Carries the look of an icon: size, fill colors and gradient, border, shadow, shape, an optional
 * image with alpha and tint, visibility, antialiasing and line width. Field initializers give a 5
 * by 5 white icon with a gray gradient filled from the edge downward, a black border color and a
 * half-transparent black shadow. BorderWidth, GradientSpeed, ImageWidth and ImageHeight start at
 * zero.
 */
using System.Drawing;
using Arction.WinForms.Charting;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Internal
{
	internal class IconSettings
	{
		internal float BorderWidth;

		internal float GradientSpeed;

		internal Shape Shape;

		internal Image Image;

		internal int ImageWidth;

		internal int ImageHeight;

		internal float Width = 5f;

		internal float Height = 5f;

		internal Color Color = Color.White;

		internal Color GradientColor = Color.Gray;

		internal Color BorderColor = Color.Black;

		internal Direction GradientDirection = Direction.Down;

		internal GradientFillPoint GradientFill = GradientFillPoint.Edge;

		internal Color ShadowColor = Color.FromArgb(128, Color.Black);

		internal byte ImageAlpha = 255;

		internal Color ImageTintColor = Color.White;

		internal bool Visible = true;

		internal bool AntiAliasing = true;

		internal float LineWidth = 1f;

		public IconSettings()
		{
		}

		/// <summary>
		/// Sets every field except ImageWidth and ImageHeight, which stay zero.
		/// </summary>
		public IconSettings(float width, float height, Color color, Color gradientColor, Color borderColor, float borderWidth, Direction gradientDirection, GradientFillPoint gradientFill, float gradientSpeed, Color shadowColor, Shape shape, Image image, byte imageAlpha, Color imageTintColor, bool visible, bool antiAliasing, float lineWidth)
		{
			this.Width = width;
			this.Height = height;
			this.Color = color;
			this.GradientColor = gradientColor;
			this.BorderColor = borderColor;
			this.BorderWidth = borderWidth;
			this.GradientDirection = gradientDirection;
			this.GradientFill = gradientFill;
			this.GradientSpeed = gradientSpeed;
			this.ShadowColor = shadowColor;
			this.Shape = shape;
			this.Image = image;
			this.ImageAlpha = imageAlpha;
			this.ImageTintColor = imageTintColor;
			this.Visible = visible;
			this.AntiAliasing = antiAliasing;
			this.LineWidth = lineWidth;
		}

		/// <summary>
		/// Overrides only color, gradient fill, shape and size. All other fields keep their
		/// initializer defaults, so BorderWidth and GradientSpeed stay zero.
		/// </summary>
		public IconSettings(Color color, GradientFillPoint gradientFill, Shape shape, float width, float height)
		{
			this.Color = color;
			this.GradientFill = gradientFill;
			this.Shape = shape;
			this.Width = width;
			this.Height = height;
		}
	}
}
