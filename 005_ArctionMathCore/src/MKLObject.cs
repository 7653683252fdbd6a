/*
 * Shares one MathCore across all instances: each constructor creates it if absent and increments a
 * locked count, and Dispose or the finalizer decrements it once, releasing the shared instance at
 * zero.
 */
using System;

namespace Arction.MathCore
{
	public class MKLObject : IDisposable
	{
		private static MathCore s_mathCore = null;

		private static int s_referenceCount = 0;

		private static readonly object s_syncRoot = new object();

		public MathCore Math()
		{
			return s_mathCore;
		}

		/// <summary>
		/// Starts true so a finalizer after a throwing constructor never decrements the count.
		/// </summary>
		private bool _disposed = true;

		public MKLObject()
		{
			lock (s_syncRoot)
			{
				if (s_mathCore == null)
				{
					s_mathCore = new MathCore();
				}
				s_referenceCount++;
				_disposed = false;
			}
		}

		~MKLObject()
		{
			Dispose(disposing: false);
		}

		public void Dispose()
		{
			Dispose(disposing: true);
		}

		private void Dispose(bool disposing)
		{
			ReleaseReference(disposing);
		}

		private void ReleaseReference(bool disposing)
		{
			lock (s_syncRoot)
			{
				if (!_disposed)
				{
					s_referenceCount--;
					if (s_referenceCount <= 0)
					{
						// Only explicit Dispose disposes MathCore; finalization just clears the
						// field.
						if (disposing && s_mathCore != null)
						{
							s_mathCore.Dispose();
						}
						s_mathCore = null;
					}
				}
				_disposed = true;
			}
		}
	}
}
