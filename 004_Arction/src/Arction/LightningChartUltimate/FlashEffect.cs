/*
 * Computes the timed brightness of a bitmap flash: after a delay the flash image rises to full
 * opacity, holds, falls back, and repeats a fixed number of times, while two dark overlay colors
 * change alongside it. The constructor prepares a Fill that stretches the supplied image.
 * GetLevels is called with the current time and returns the alpha and the two colors for that
 * moment, measured from the start time. It returns true once the effect has run past its total
 * length, which is 500 + 2 × 300 = 1100 ms with the current constants.
 */
using System;
using System.ComponentModel;
using System.Drawing;


namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Effect that flashes.
    /// </summary>
    internal class FlashEffect : IDisposable
    {
        static System.Drawing.Color colorMax = System.Drawing.Color.White;
        static System.Drawing.Color colorMin = System.Drawing.Color.FromArgb(0, 255, 255, 255);

        const long clFirstFlashDelayMs = 500;
        const long clFlashDurationMs = 100;
        const long clFlashPauseMs = 200;
        /// <summary>
        /// Each flash cycle lasts 300 ms: 100 ms of flash followed by 200 ms of pause.
        /// </summary>
        const long clCycleMs = clFlashDurationMs + clFlashPauseMs;
        const int iFlashCount = 2;

        const long lTotalDur = clFirstFlashDelayMs + iFlashCount * clCycleMs;

        const long clRiseTime = 25;
        const long clFallTime = 25;
        /// <summary>
        /// The steady full-opacity part of a flash lasts 100 - 25 - 25 = 50 ms.
        /// </summary>
        const long clOnTime = (clFlashDurationMs - clRiseTime - clFallTime);

        /// <summary>
        /// Time origin for GetLevels; every effect time is measured relative to this value.
        /// </summary>
        long m_lStartTimeMs;

        internal Fill m_rectFill;

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        internal FlashEffect(long effectStartTimeMs, Image flashImage)
        {
            m_lStartTimeMs = effectStartTimeMs;
            m_rectFill = new Fill(null);
            m_rectFill.m_bitmapFill.m_image = flashImage;
            m_rectFill.m_color = Color.Transparent;
            m_rectFill.m_colorGradient = Color.Transparent;
            m_rectFill.m_dGradientDirection = 270.0;
            m_rectFill.m_enumStyle = RectFillStyle.Bitmap;
            m_rectFill.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~FlashEffect()
        {
            // Dispose nulls m_rectFill after disposing it, so a second call from here does nothing
            // further.
            this.Dispose();
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        [Description("Disposes the object.")]
        public void Dispose()
        {
            if (m_rectFill != null)
            {
                m_rectFill.Dispose();
                m_rectFill = null;
            }
        }

        /// <summary>
        /// Calculates the current alpha and color levels.
        /// </summary>
        internal bool GetLevels(long effectTimeMs, out byte alpha, out Color color1, out Color color2)
        {
            byte alphaMax = 255;
            byte alphaMin = 0;
            long curTime = effectTimeMs - m_lStartTimeMs;
            if (curTime > lTotalDur)
            {
                // Past the total duration everything is transparent, and the true result signals
                // that the effect has ended.
                alpha = alphaMin;
                color1 = Color.Transparent;
                color2 = Color.Transparent;
                return true;
            }

            // 1. Just before first flash
            if (curTime < clFirstFlashDelayMs)
            {
                // Times earlier than the start time give a negative curTime and also land in this
                // branch.
                alpha = alphaMin;
                color1 = Color.FromArgb(200, 0, 0, 0);
                color2 = Color.FromArgb(100, 0, 0, 0);
                return false;
            }
            
            // Position within the current 300 ms cycle; for example, curTime 870 gives (870 - 500)
            // % 300 = 70, which falls in the full-opacity hold.
            long offset = (curTime - clFirstFlashDelayMs) % clCycleMs;

            // 2.1 in rise
            if (offset <= clRiseTime)
            {
                double sub = (double)offset / (double)clRiseTime;
                // Linear ramp: offset 10 gives 10 / 25 = 0.4 and alpha (int)(0.4 × 255) = 102.
                alpha = (byte)(alphaMin + (int)(sub * (alphaMax - alphaMin)));
                color1 = Color.FromArgb(200, 0, 0, 0);
                color2 = Color.FromArgb(100, 0, 0, 0);
            }
            // 2.2 flash
            else if (offset <= clRiseTime + clOnTime)
            {
                alpha = alphaMax;
                color1 = Color.FromArgb(200, 50, 50, 50);
                color2 = Color.FromArgb(100, 50, 50, 50);
            }
            // 2.3 fall
            else if (offset <= clRiseTime + clOnTime + clFallTime)
            {
                double sub = ((double)(offset - clRiseTime - clOnTime) / (double)clFallTime);
                // Mirror of the rise: offset 90 gives (90 - 75) / 25 = 0.6 and alpha 255 - 153 =
                // 102.
                alpha = (byte)(alphaMax - (int)(sub * (alphaMax - alphaMin)));
                color1 = Color.FromArgb(200, 0, 0, 0);
                color2 = Color.FromArgb(100, 0, 0, 0);
            }
            else
            {
                // 3 tail
                if (curTime >= 800)
                {
                    // Tail offsets lie above 100 and below 300, so sub runs from 0 toward 100;
                    // offset 200 gives 50, which is passed to CalcGradient between each dark color
                    // and fully transparent black.
                    alpha = alphaMin;
                    double sub = (double)(offset - clFlashDurationMs) / (double)clFlashPauseMs * 100;
                    color1 = ChartTools.CalcGradient(Color.FromArgb(200, 0, 0, 0), Color.FromArgb(0, 0, 0, 0), sub);
                    color2 = ChartTools.CalcGradient(Color.FromArgb(100, 0, 0, 0), Color.FromArgb(0, 0, 0, 0), sub);
                }
                else
                {
                    // Before curTime 800 the pause keeps the same dark colors used before the
                    // first flash.
                    alpha = alphaMin;
                    color1 = Color.FromArgb(200, 0, 0, 0);
                    color2 = Color.FromArgb(100, 0, 0, 0);
                }
            }
            return false;
        }
    }
}
