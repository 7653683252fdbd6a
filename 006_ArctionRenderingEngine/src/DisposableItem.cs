/*
 * Base for reference-counted items held by a container. Dispose runs the virtual Dispose(true)
 * once, and flags guard re-entry: a nested call during disposal returns, and a call after it
 * completes runs Dispose(false). The base override marks the item disposed and sets RefCount to
 * zero.
 */
using System;

namespace Arction.RenderingEngine
{
	public abstract class DisposableItem : IDisposable
	{

		public int ID = -1;
		public int RefCount;

		private bool m_bIsDisposed = false;
		private bool m_bIsDisposing = false;

        public bool IsDisposed { get { return m_bIsDisposed; } }



        public bool IsDisposing { get { return m_bIsDisposing; } }



        public DisposableItem()
        {

        }


		public void Dispose()
		{

			if (m_bIsDisposing)
			{

				if (!m_bIsDisposed) return;

				Dispose(false);
                return;

            }
			else
			{
                m_bIsDisposing = true;
                GC.SuppressFinalize(this);

				Dispose(true);
            }



		}

		protected virtual void Dispose(bool disposing)
		{
			m_bIsDisposed = true;
			RefCount = 0;
		}
	}
}
