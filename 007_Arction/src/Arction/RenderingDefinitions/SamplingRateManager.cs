using System;
using System.Diagnostics;
using System.Linq;

namespace Arction.RenderingDefinitions
{
    /// <summary>
    /// A class used to smoothly change integer SamplingRates of the SRP effect.
    /// </summary>
    public class SamplingRateManager : IDisposable
    {
        #region Public Functions

        /// <summary>
        /// Initializes a new instance of the <see cref="SamplingRateManager"/> class.
        /// </summary>
        /// <param name="inerthness">The inerthness level of the rendering quality change.</param>
        /// <param name="minSMR">The minimum sampling rate.</param>
        /// <param name="maxSMR">The maximum sampling rate.</param>
        public SamplingRateManager(int inerthness, int minSMR, int maxSMR)
        {
            this.inertHness = inerthness;
            this._maxSMR = maxSMR;
            this._minSMR = minSMR;

            // The rate starts at full quality and only moves when Step is called.
            this._currSMR = maxSMR;

            // This must run after inertHness is assigned. Any later change to inertHness has no
            // effect on Step until this method is called again.
            UpdateHoodness();
        }



        /// <summary>
        /// Steps the sampling rate to the next level. Returns the new sampling rate.
        /// </summary>
        /// <param name="wantedSampleRate">Wanted sample rate in relation to maximum sample rate. 0 to 1</param>
        /// <returns>The new sampling rate.</returns>
        internal int Step(float wantedSampleRate)
        {
            // Each step moves the rate by the fraction lerpHoodness of its remaining distance to
            // the target. For example, with inerthness 4, current 8 and max 16, the result is 8 +
            // 0.25 * 8 = 10. The int cast drops the fraction, so an upward move stops short once
            // the remaining gap is too small to gain a whole unit. wantedSampleRate must be
            // strictly above hood to head for the maximum.
            this._currSMR = Math.Abs((int)this.Lerp(this._currSMR, wantedSampleRate > this.hood ? this._maxSMR : this._minSMR, this.lerpHoodness));
            return this._currSMR;
        }

        /// <summary>
        /// Updates the lerp value for the hoodness level.
        /// </summary>
        internal void UpdateHoodness()
        {
            if (this.inertHness > 0)
            {
                // The float cast avoids integer division, which would give zero for every
                // inerthness above 1.
                this.lerpHoodness = (1 / (float)this.inertHness);
            }
            else
            {
                // A value of zero gives a factor of zero, so Step leaves the rate unchanged.
                this.lerpHoodness = this.inertHness;
            }
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Linear interpolation magic.
        /// </summary>
        /// <param name="x">The x-axis value where to start the interpolation.</param>
        /// <param name="y">The y-axis value where to end the interpolation.</param>
        /// <param name="f">The number that defines what step of the the interpolation is currently happening.</param>
        /// <returns>The x-axis value where the interpolation is currently at.</returns>
        private float Lerp(float x, float y, float f)
        {
            return x + (f * (y - x));
        }

        #endregion

        #region Protected Functions

        /// <summary>
        /// Safely Disposes objects from memory.
        /// </summary>
        /// <param name="disposing">True when called from <see cref="Dispose()"/>.</param>
        protected virtual void Dispose(bool disposing)
        {
            // This only sets the flag; no resources are released.
            _disposed = true;
        }

        #endregion

        #region Properties

        /// <summary>Is the object currently disposed?</summary>
        internal bool IsDisposed
        {
            [DebuggerStepThrough]
            get
            {
                return _disposed;
            }
        }

        #endregion

        #region Variables

        /// <summary>Hoodness level of quality change.</summary>
        internal int inertHness;

        /// <summary>Level of quality.</summary>
        internal int QualityQ;
        /// <summary>Is the object currently disposed?</summary>
        [NonSerialized]
        private bool _disposed = false;
        /// <summary>Enabled state flag.</summary>
        internal bool _enabled;
        /// <summary>Minimum sampling rate.</summary>
        internal int _minSMR;
        /// <summary>Maximum sampling rate.</summary>
        internal int _maxSMR;
        /// <summary>Threshold that selects whether to move toward the maximum or the minimum sampling rate.</summary>
        internal int hood;
        /// <summary>Current sampling rate.</summary>
        private int _currSMR;

        /// <summary>Lerp value to use in interpolation.</summary>
        private float lerpHoodness;

        #endregion

    }
}
