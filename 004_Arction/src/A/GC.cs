using Arction.LightningChartUltimate;
using System;
using System.ComponentModel;
using System.Drawing;

namespace A
{
    /// <summary>
    /// Gets animation values as a function of adjusted time since the latest animator re-appearance.
    /// </summary>
    internal class GC : IDisposable
    {
        /// <summary>
        /// Times are measured from the base time, in the same units as the time passed to
        /// GetAnimationValues.
        /// </summary>
        const long AnimationStartTime = 500; //Time after the animation base time when the blinking starts.
        /// <summary>
        /// Equals the end of the visible phase, 25 + 50 + 25 = 100. With the 200 fade this fills
        /// the 300 cycle.
        /// </summary>
        const long GradientFadeStart = 100; //Time within a cycle when the background starts fading to transparent.
        const long GradientFadeDuration = 200; //Duration of the background fading to transparent.
        const long CycleDuration = 300; //Duration of one blinking cycle.

        const int CycleCount = 2; //Number of blinking cycles.
        /// <summary>
        /// Must equal AnimationStartTime + CycleCount * CycleDuration, that is 500 + 2 * 300 =
        /// 1100.
        /// </summary>
        const long AnimationEndTime = 1100; //Gets time when the animation gets finished.

        const long FadeInDuration = 25; //Duration of animator fading in at the start of a cycle.
        const long FadeOutDuration = 25; //Duration of animator fading out.
        const long FullVisibilityDuration = 50; //Animator stays fully visible this long after fading in.

        /// <summary>
        /// Animation base time.
        /// </summary>
        private long _nAnimationBase;

        /// <summary>
        /// Color when the animator is visible, max opacity.
        /// </summary>
        private static Color VisibleColor = Color.White;

        /// <summary>
        /// Color when the animator is transparent, minimum opacity.
        /// </summary>
        private static Color TransparentColor = Color.FromArgb(0, Color.White);


        [Description("Constructor.")]
        internal GC(long _nAnimationBaseTime, System.Drawing.Image image)
        {
            _nAnimationBase = _nAnimationBaseTime;
            m_fill = new Fill(null);
            m_fill.m_bitmapFill.m_image = image;
            m_fill.m_color = Color.Transparent;
            m_fill.m_colorGradient = Color.Transparent;
            m_fill.m_dGradientDirection = 270.0;
            // Bitmap style with Stretch layout makes the image fill the area, and both colors stay
            // transparent.
            m_fill.m_enumStyle = RectFillStyle.Bitmap;
            m_fill.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~GC()
        {
            Dispose();
        }

        /// <summary>
        /// Releases all used resources.
        /// </summary>
        public void Dispose()
        {
            // Nulling the fill makes repeated calls, including the one from the finalizer, do
            // nothing.
            if (m_fill != null)
            {
                m_fill.Dispose();
                m_fill = null;
            }
        }

        /// <summary>
        /// Returns true only once the animation is over. bTransparency acts as an opacity: 255 is
        /// fully visible and 0 is hidden.
        /// </summary>
        internal bool GetAnimationValues(long time, out byte bTransparency, out Color topColor, out Color bottomColor)
        {
            byte nMax = 255;
            byte nMin = 0;

            long n1000TimeDiffAtStart = time - _nAnimationBase;

            if (n1000TimeDiffAtStart > AnimationEndTime)
            {
                //Animation is over.
                bTransparency = nMin;

                topColor = Color.Transparent;
                bottomColor = Color.Transparent;
                return true;
            }

            //Blinking has not started yet.
            if (n1000TimeDiffAtStart < AnimationStartTime)
            {
                bTransparency = nMin;
                topColor = Color.FromArgb(200, Color.Black);
                bottomColor = Color.FromArgb(100, Color.Black);

                return false;
            }

            // Position within the current cycle. For example, a time difference of 860 gives (860
            // - 500) % 300 = 60, which is the fully visible phase.
            long nTimeDiffMod = (n1000TimeDiffAtStart - AnimationStartTime) % CycleDuration;

            if (nTimeDiffMod <= FadeInDuration)
            {
                //Animator is fading in.
                double nRelCalcTime = nTimeDiffMod / (double)FadeInDuration;

                // For example, 10 into the cycle gives 10 / 25 = 0.4, and 0.4 * 255 = 102.
                bTransparency = (byte)(nMin + nRelCalcTime * (nMax - nMin));

                topColor = Color.FromArgb(200, Color.Black);
                bottomColor = Color.FromArgb(100, Color.Black);
            }
            else if (nTimeDiffMod <= FadeInDuration + FullVisibilityDuration)
            {
                //Animator is fully visible.
                bTransparency = nMax;

                // The fully visible phase uses dark gray instead of black.
                topColor = Color.FromArgb(200, 50, 50, 50);
                bottomColor = Color.FromArgb(100, 50, 50, 50);
            }
            else if (nTimeDiffMod <= FadeInDuration + FullVisibilityDuration + FadeOutDuration)
            {
                //Animator is fading out.
                double nRelCalcTime = (nTimeDiffMod - (FadeInDuration + FullVisibilityDuration)) / (double)FadeOutDuration;
                // For example, 90 into the cycle gives (90 - 75) / 25 = 0.6, and 255 - 153 = 102.
                bTransparency = (byte)(nMax - (int)(nRelCalcTime * (nMax - nMin)));

                topColor = Color.FromArgb(200, Color.Black);
                bottomColor = Color.FromArgb(100, Color.Black);
            }
            else if (n1000TimeDiffAtStart >= AnimationEndTime - CycleDuration)
            {
                //Last cycle: the background fades away from gradient color to transparent.
                bTransparency = nMin;

                // Reached only with a cycle position above 100 and a time difference of at least
                // 800, that is, in the second cycle. Scaled to a percentage: position 200 gives
                // (200 - 100) / 200 * 100 = 50, and position 299 gives the highest value, 99.5.
                double nRelCalcTime = ((nTimeDiffMod - GradientFadeStart) / (double)GradientFadeDuration) * 100;

                topColor = ChartTools.CalcGradient(Color.FromArgb(200, 0, 0, 0), Color.FromArgb(0, 0, 0, 0), nRelCalcTime);
                bottomColor = ChartTools.CalcGradient(Color.FromArgb(100, 0, 0, 0), Color.FromArgb(0, 0, 0, 0), nRelCalcTime);
            }
            else
            {
                //Nothing to change, constant state.
                bTransparency = nMin;

                topColor = Color.FromArgb(200, Color.Black);
                bottomColor = Color.FromArgb(100, Color.Black);
            }

            return false;
        }

        /// <summary>
        /// Fill.
        /// </summary>
        internal Fill m_fill;
    }
}
