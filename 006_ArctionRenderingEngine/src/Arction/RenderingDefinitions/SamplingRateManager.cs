/*
 * Moves a sampling rate part of the way toward one of two bounds on each call. If the measured
 * frame rate is above m_targetFPS it moves toward the maximum, otherwise toward the minimum. The
 * constructor starts the rate at the maximum and derives the step fraction from the inertia value.
 * Dispose only sets the flag that IsDisposed reports.
 */
using System;
using System.Diagnostics;

namespace Arction.RenderingDefinitions
{
	public class SamplingRateManager : IDisposable
	{
		[NonSerialized]
		private bool m_bDisposed;
		public bool m_enabled;
		public int m_manualSamplingRate;
		public int m_targetFPS;
		public int m_samplingRateRangeMax;
		public int m_samplingRateRangeMin;
		public int m_inerthness;

		public int samplingRate;
		public float m_scaleStep;

		public SamplingRateManager(int inerthness, int minSMR, int maxSMR)
		{
			m_inerthness = inerthness;
			m_samplingRateRangeMax = maxSMR;
			m_samplingRateRangeMin = minSMR;
			samplingRate = maxSMR;
			calculateInerthness();
		}

		public int OptimazeSamplingRate(float fps)
		{
			// Example: rate 100, minimum 10, frame rate at or below target, step 0.25 gives 100 +
			// 0.25 * (10 - 100) = 77.5, which is truncated to 77 before Math.Abs is applied.
			samplingRate = Math.Abs((int)Lerp(samplingRate, fps > m_targetFPS ? m_samplingRateRangeMax : m_samplingRateRangeMin, m_scaleStep));
			return samplingRate;
		}

		public void calculateInerthness()
		{
			if(m_inerthness > 0)
			{
				// An inertia of 4 gives a step of 0.25, so each call covers a quarter of the
				// remaining gap.
				m_scaleStep = (float)( 1) / m_inerthness;
			}
			else
			{
				// Zero or negative inertia is used directly as the step; a step of 0 leaves the
				// rate unchanged on every call.
				m_scaleStep = m_inerthness;
			}
		}

		private float Lerp(float start, float end, float amount)
		{
			return start + amount * (end- start);
		}

		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			m_bDisposed = true;   // tell outside world this object has been deleted
		}

		public bool IsDisposed { [DebuggerStepThrough] get { return m_bDisposed; } }
	}

}
