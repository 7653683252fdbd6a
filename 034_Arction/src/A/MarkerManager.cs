/*
 * Computes the color state of a marker animation from the time elapsed since a start time set in
 * the constructor. The constructor also builds a Fill that stretches the given image over
 * transparent colors. bUpdateColorState returns a memory intensity byte plus fill and border
 * colors for a given time, and returns true once the animation has finished. Dispose releases the
 * Fill.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Arction.Wpf.SemibindableCharting;

namespace A
{
    class MarkerManager : IDisposable
    {
        #region Variables.

        private long                        m_nTimeOfAnimationStart;
        private static Color                s_colHot = Color.White, s_colCold = Color.FromArgb(0,255,255,255);
        internal Fill                        m_memoryTrace;

        // ** Animation related constants. **
        private const long APPEARANCE_DELAY = 500;

        private const long APPEARANCE_CROSS_FADE_TIME = 100;
        private const long HOT_COLD_PERIOD = 200;
        private const long VISIBLE_STATE_PERIOD = 300;
        private const int NUMBER_OF_PULSES = 2;
        private const long ANIMATION_DURATION = 1100;
        private const long PULSE_SWITCHING_TIME = 25;
        private const long PULSE_VISIBLE_TIME = 25;
        private const long PULSE_PERIOD = 50;

        #endregion


        #region Constructors and initializations.

        /// <summary>
        /// The start time is kept as given. Every later time passed to bUpdateColorState is
        /// measured against it in the same units.
        /// </summary>
        [Description("Constructor.")]
        internal MarkerManager(long nTimeOfAnimationStart_c, Image image)
        {
            m_nTimeOfAnimationStart = nTimeOfAnimationStart_c;
            m_memoryTrace = new Fill(null);
            m_memoryTrace.m_bitmapFill.m_image = image;
            m_memoryTrace.m_color = Color.Transparent;
            m_memoryTrace.m_colorGradient = Color.Transparent;
            m_memoryTrace.m_dGradientDirection = 270;
            m_memoryTrace.m_enumStyle = RectFillStyle.Bitmap;
            m_memoryTrace.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
        }

        #endregion


        #region Dispose.

        public void Dispose()
        {
            GC.SuppressFinalize(this);

            Dispose(true);
        }


        /// <summary>
        /// The trace reference is cleared even when fDisposing is false. Only the true path
        /// disposes the Fill.
        /// </summary>
        private void Dispose(Boolean fDisposing)
        {
            if ((fDisposing) && (m_memoryTrace != null))
            {
                m_memoryTrace.Dispose();
            }

            m_memoryTrace = null;
        }

        #endregion


        /// <summary> Calculates color state for given time. </summary>
        internal Boolean bUpdateColorState(long nTime_, out byte nMemory_, out Color colFill_, out Color colBorder_)
        {
            Byte maxVal = 255;
            Byte minVal = 0;

            // After 1100 units the animation reports finished with transparent colors. Before 500
            // it shows the static dark state with zero memory intensity.
            Int64 cycleTime = (nTime_ - m_nTimeOfAnimationStart);
			if (cycleTime > ANIMATION_DURATION)
			{
                nMemory_ = minVal;
                colFill_ = Color.Transparent;
                colBorder_ = Color.Transparent;
				return true;
            }
			else if (cycleTime < APPEARANCE_DELAY)
			{
                nMemory_ = minVal;
                colFill_ = Color.FromArgb(200, 0, 0, 0);
                colBorder_ = Color.FromArgb(100, 0, 0, 0);
				return false;
			}

            // ** Calculate the current time within the period. **
            Int64 timeInPeriod = (cycleTime - APPEARANCE_DELAY) % VISIBLE_STATE_PERIOD;

            // Each 300-unit period starts with a pulse. Intensity rises over 25 units, holds at
            // 255 until 75, and then falls until 100. For example, at time in period 10 the
            // intensity is (int)(0.4 × 255) = 102.
            if (timeInPeriod <= PULSE_SWITCHING_TIME) 
            {
                // ** Fade in. **
                double percentageReady = ((double)timeInPeriod) / (double)PULSE_SWITCHING_TIME;
                nMemory_ = (Byte)(minVal + (Int32)(percentageReady * (double)(maxVal - minVal)));
                colFill_ = Color.FromArgb(200, 0, 0, 0);
                colBorder_ = Color.FromArgb(100, 0, 0, 0);
            }
            else if (timeInPeriod <= PULSE_SWITCHING_TIME + PULSE_VISIBLE_TIME + PULSE_SWITCHING_TIME) 
            {
                // ** Keep at max. **
                nMemory_ = maxVal;
                colFill_ = Color.FromArgb(200, 50, 50, 50);
                colBorder_ = Color.FromArgb(100, 50, 50, 50);
            }
            else if (timeInPeriod <= APPEARANCE_CROSS_FADE_TIME)
            {
                // ** Fade out. **
                double percentageReady = ((double)(timeInPeriod - PULSE_SWITCHING_TIME - PULSE_VISIBLE_TIME - PULSE_SWITCHING_TIME)) / (double)PULSE_SWITCHING_TIME;
                // Fading out, a time in period of 85 gives (85 − 75) / 25 = 0.4, so the intensity
                // is 255 − 102 = 153.
                nMemory_ = (Byte)(maxVal - (Int32)(percentageReady * (double)(maxVal - minVal)));
                colFill_ = Color.FromArgb(200, 0, 0, 0);
                colBorder_ = Color.FromArgb(100, 0, 0, 0);
            }
			else if (cycleTime >= APPEARANCE_DELAY + (NUMBER_OF_PULSES - 1) * VISIBLE_STATE_PERIOD) 
			{
                // ** Fade off. **
                nMemory_ = minVal;
                // This is reached only once the elapsed time is at least 800 and the time in
                // period is past 100, which means elapsed times 901 to 1100. The percent runs from
                // (timeInPeriod − 100) / 2, so an elapsed time of 1100 gives time in period 300
                // and a percent of 100, where the colors reach full transparency.
                Double percent = (double)(timeInPeriod - APPEARANCE_CROSS_FADE_TIME) / 200.0 * 100;
                colFill_ = ExtensionsClass.CalculateGradient(Color.FromArgb(200, 0, 0, 0), Color.FromArgb(0, 0, 0, 0), percent);
                colBorder_ = ExtensionsClass.CalculateGradient(Color.FromArgb(100, 0, 0, 0), Color.FromArgb(0, 0, 0, 0), percent);
            }
            else 
            {
                // ** Visible state. **
                nMemory_ = minVal;
                colFill_ = Color.FromArgb(200, 0, 0, 0);
                colBorder_ = Color.FromArgb(100, 0, 0, 0);
            }
            // Any elapsed time within 1100 counts as still running.
            return false;
        }
    }
}
