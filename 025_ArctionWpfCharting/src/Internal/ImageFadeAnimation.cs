/*
 * Times a pulsing fade of a stretched bitmap. The constructor builds a Fill that draws only the
 * image over transparent colors. GetFrame maps a time to the image alpha and two colors: after an
 * intro with the image hidden, each of two cycles fades the image in, holds it and fades it out.
 * From the second cycle on, the hidden part of each cycle also fades the dark colors out. Once the
 * total length has passed, everything turns transparent and GetFrame returns true.
 */
using System;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Time based fade animation of an image fill.
	/// </summary>
	internal class ImageFadeAnimation : IDisposable
	{
		const long IntroLength = 500L;
		const long ShowLength = 100L;
		const long FadeLength = 200L;
		const long CycleLength = 300L;
		const int CycleCount = 2;
		/// <summary>
		/// 500 + 2 × 300 = 1100; any elapsed time past this ends the animation.
		/// </summary>
		const long TotalLength = IntroLength + CycleCount * CycleLength;
		const long FadeOutLength = 25L;
		const long FadeInLength = 25L;
		const long HoldLength = 50L;
		internal Wpf.Charting.Fill ImageFill;
		static System.Drawing.Color s_colorWhite = System.Drawing.Color.White;
		static System.Drawing.Color s_colorTransparentWhite = System.Drawing.Color.FromArgb(0, 255, 255, 255);
		long m_startTime;

		/// <summary>
		/// Constructor.
		/// </summary>
		[System.ComponentModel.Description("Constructor.")]
		internal ImageFadeAnimation(long startTime, System.Drawing.Image image)
		{
			m_startTime = startTime;
			ImageFill = new Wpf.Charting.Fill(null);
			// The fields are set directly rather than through the Fill properties, so none of the
			// setters' SDC calls run.
			ImageFill.m_bitmapFill.m_image = image;
			ImageFill.m_color = System.Drawing.Color.Transparent;
			ImageFill.m_colorGradient = System.Drawing.Color.Transparent;
			ImageFill.m_dGradientDirection = 270.0;
			ImageFill.m_enumStyle = RectFillStyle.Bitmap;
			ImageFill.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
		}

		public void Dispose()
		{
			System.GC.SuppressFinalize( this );
			Dispose( true );
		}

		void Dispose( bool disposing)
		{
			if (disposing)
			{
				if (ImageFill != null)
					ImageFill.Dispose();
			}
			ImageFill = null;
		}

		/// <summary>
		/// Returns true only once the animation is over; every other time it returns false along
		/// with the values for that moment.
		/// </summary>
		internal bool GetFrame( long time, out byte alpha, out System.Drawing.Color lineColor, out System.Drawing.Color backColor)
		{
			byte maxAlpha = 255;
			byte minAlpha = 0;

			//difference
			long elapsed = time - this.m_startTime;

			//finished
			if (elapsed > TotalLength)
			{
				alpha = minAlpha;
				lineColor = System.Drawing.Color.Transparent;
				backColor = System.Drawing.Color.Transparent;
				return true;
			}
			else if (elapsed < IntroLength)
			{
				// Times before the start, where elapsed is negative, also land here, so the image
				// stays hidden.
				alpha = minAlpha;
				lineColor = System.Drawing.Color.FromArgb(200, 0, 0, 0);
				backColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
				return false;
			}

			//position within the current cycle
			long cyclePos = (elapsed - IntroLength) % CycleLength;

			// Each 300-unit cycle fades in over 0–25, stays fully opaque to 75 and fades out to
			// 100, and the image is hidden for the remaining 200.
			if (cyclePos <= FadeInLength)
			{
				double ratio = (cyclePos / (double)FadeInLength);
				// Example: a cyclePos of 10 gives a ratio of 0.4 and an alpha of 0 + (int)(0.4 ×
				// 255) = 102.
				alpha = (byte) (minAlpha + (int)(ratio * (maxAlpha - minAlpha)));
				lineColor = System.Drawing.Color.FromArgb(200, 0, 0, 0);
				backColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
			}
			else if (cyclePos <= (FadeInLength + HoldLength))
			{
				alpha = maxAlpha;
				lineColor = System.Drawing.Color.FromArgb(200, 50, 50, 50);
				backColor = System.Drawing.Color.FromArgb(100, 50, 50, 50);
			}
			else if (cyclePos <= (FadeInLength + HoldLength + FadeOutLength))
			{
				double ratio = ((cyclePos - (FadeInLength + HoldLength)) / (double)FadeOutLength);
				// Example: a cyclePos of 90 gives a ratio of (90 − 75) / 25 = 0.6 and an alpha of
				// 255 − 153 = 102.
				alpha = (byte) ( maxAlpha - (int)(ratio * (maxAlpha - minAlpha)));
				lineColor = System.Drawing.Color.FromArgb(200, 0, 0, 0);
				backColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
			}
			else if (elapsed >= (IntroLength + CycleLength))
			{
				alpha = minAlpha;
				// Here cyclePos runs from 101 to 299, so ratio runs from 0.5 to 99.5. For example,
				// a cyclePos of 200 gives (200 − 100) / 200 × 100 = 50.
				double ratio = (cyclePos - ShowLength) / (double)FadeLength * 100;
				lineColor = ExtensionsClass.CalculateGradient(System.Drawing.Color.FromArgb(200, 0, 0, 0), System.Drawing.Color.FromArgb(0, 0, 0, 0), ratio);
				backColor = ExtensionsClass.CalculateGradient(System.Drawing.Color.FromArgb(100, 0, 0, 0), System.Drawing.Color.FromArgb(0, 0, 0, 0), ratio);
			}
			else
			{
				// The hidden part of the first cycle keeps the image invisible and leaves the dark
				// colors unchanged.
				alpha = minAlpha;
				lineColor = System.Drawing.Color.FromArgb(200, 0, 0, 0);
				backColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
			}
			return false;
		}
	}
}
