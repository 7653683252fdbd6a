/*
 * Computes a time-driven blink pulse for an icon. The constructor wraps the image in a stretched
 * bitmap Fill and records a start time. Evaluate is then polled with later timestamps in the same
 * units. Each call yields an alpha strength and a pair of dark gradient colors for that moment,
 * and returns true only once the blink window has passed. After an initial delay, two pulses run
 * back to back, and each one fades in, holds, fades out and then rests. Dispose releases the owned
 * Fill.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Arction.WinForms.Charting;

namespace A
{
    /// <summary>
    /// Blink algorithm. Blinking period is thought to be 1100 ms.
    /// </summary>
    internal class Blink : IDisposable
    {
        #region fields.
        /// <summary>
        /// Delay from the start time before the first pulse; earlier timestamps get zero strength
        /// and the resting dark gradient.
        /// </summary>
        private const long TIME_START = 500L;

        private const long TIME_OFF = 100L;             
        private const long TIME_ON = 200L;               
        /// <summary>
        /// Length of one pulse cycle; between TIME_START and TIME_BLINK there is room for exactly
        /// two, from 500 to 800 and from 800 to 1100.
        /// </summary>
        private const long TIME_PERIOD = 300L;          

        private const int ALPHA_MIN = 2;                

        /// <summary>
        /// Timestamps more than this far past the start end the blink, and Evaluate then returns
        /// true with transparent colors.
        /// </summary>
        private const long TIME_BLINK = 1100L;          
        private Int64 m_startTime;                      
        
        /// <summary>
        /// Fade-in, hold and fade-out sum to 100, so each 300-long cycle is lit for its first 100
        /// and dark for the remaining 200.
        /// </summary>
        private const long TIME_FADE_IN = 25L;                  
        private const long TIME_STAY = 25L;                     
        private const long TIME_FADE_OUT = 50L;                 
        internal Fill m_fill;
#endregion

        #region constructors.
        /// <summary> Constructor.
        /// </summary>
        /// <param name="startTimeTicks">Start timestamp</param>
        /// <param name="icon">Icon image</param>
        [Description("Constructor.")]
        internal Blink(long startTimeTicks, Image icon)
        {
            m_startTime = startTimeTicks;

            // Create fill.
            m_fill = new Fill(null);
            // m_bitmapFill already exists here because the Fill constructor creates one.
            m_fill.m_bitmapFill.m_image = icon;
            m_fill.m_color = System.Drawing.Color.Transparent;
            m_fill.m_colorGradient = System.Drawing.Color.Transparent;
            m_fill.m_dGradientDirection = 270;
            m_fill.m_enumStyle = RectFillStyle.Bitmap;
            m_fill.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
        }
        
        private static System.Drawing.Color WHITE = System.Drawing.Color.White;

        private static System.Drawing.Color WHITE_TRANSPARENT = System.Drawing.Color.FromArgb(0, 255, 255, 255);
        #endregion

        #region interface IDisposable Members
        /// <summary> Frees unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
            // Dispose(true) sets m_fill to null afterwards, so a repeated Dispose finds null and
            // skips the inner dispose.
            Dispose(true);
        }
        private void Dispose(bool disposing)
        {
            if(disposing)
            {
                if (m_fill != null)
                {
                    m_fill.Dispose();
                }
            }
            m_fill = null;
        }

        #endregion

        internal bool Evaluate(long timeStamp, out byte strength, out Color gradientFrom, out Color gradientTo)
        {
            byte alphaMax = 255;
            byte alphaMin = 0;

            // Elapsed time since the start; with start 1000 and timestamp 1512, dt is 512.
            long dt = timeStamp - m_startTime;
            if (dt > TIME_BLINK)  //Blink end
            {
                strength = alphaMin;
                gradientFrom = System.Drawing.Color.Transparent;
                gradientTo = System.Drawing.Color.Transparent;
                return true;
            }
            else if (dt < TIME_START)
            {
                strength = alphaMin;
                gradientFrom = System.Drawing.Color.FromArgb(200, 0, 0, 0); 
                gradientTo = System.Drawing.Color.FromArgb(100, 0, 0, 0);
                return false;
            }
            // Position inside the current cycle; dt 512 and dt 812 both give dp 12, so the second
            // pulse repeats the first.
            long dp = (dt - TIME_START) % TIME_PERIOD;
            if(dp <= TIME_FADE_IN)
            {
                // Linear ramp from 0 to 255: dp 12 gives perc 0.48 and strength (int)(0.48*255) =
                // 122.
                double perc = dp / (double)TIME_FADE_IN;
                strength = (byte)(alphaMin + (int)(perc * (alphaMax - alphaMin)));
                gradientFrom = System.Drawing.Color.FromArgb(200, 0, 0, 0);
                gradientTo = System.Drawing.Color.FromArgb(100, 0, 0, 0);
            }
            else if(dp <= TIME_FADE_IN + TIME_STAY)
            {
                strength = alphaMax;
                gradientFrom = System.Drawing.Color.FromArgb(200, 50, 50, 50);
                gradientTo = System.Drawing.Color.FromArgb(100, 50, 50, 50);
            }
            else if(dp <= TIME_FADE_IN + TIME_STAY + TIME_FADE_OUT)
            {
                // Ramp back down: dp 75 gives perc 0.5 and strength 255 - 127 = 128, and dp 100
                // reaches 0.
                double perc = (dp - TIME_FADE_IN - TIME_STAY) / (double)TIME_FADE_OUT;
                strength = (byte)(alphaMax - (int)(perc * (alphaMax - alphaMin)));
                gradientFrom = System.Drawing.Color.FromArgb(200, 0, 0, 0);
                gradientTo = System.Drawing.Color.FromArgb(100, 0, 0, 0);
            }
            else
            {
                // Only the second cycle, from dt 800 on, fades the gradient; the first cycle's
                // rest keeps the full dark gradient.
                if (dt >= TIME_START + TIME_PERIOD)
                {
                    strength = alphaMin;
                    // dg is a percentage across the rest span: dp 200 gives (200-100)/200*100 =
                    // 50, and it stays between 0 and 100 because dp is above 100 here.
                    double dg = (dp - TIME_OFF) / (double)(TIME_ON) * 100; //We will start fading after TIME_OFF;
                    gradientFrom = ExtensionsClass.CalculateGradient(System.Drawing.Color.FromArgb(200, 0, 0, 0), System.Drawing.Color.FromArgb(0, 0, 0, 0), dg);
                    gradientTo = ExtensionsClass.CalculateGradient(System.Drawing.Color.FromArgb(100, 0, 0, 0), System.Drawing.Color.FromArgb(0, 0, 0, 0), dg);
                }
                else
                {
                    strength = alphaMin;
                    gradientFrom = System.Drawing.Color.FromArgb(200, 0, 0, 0);
                    gradientTo = System.Drawing.Color.FromArgb(100, 0, 0, 0);
                }
            }
            return false;
         }
    }
}
