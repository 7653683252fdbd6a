using System.Threading;

namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source): a named semaphore
	/// shared by every process that uses the same licence key, one count per seat.
	/// </summary>
	internal class NamedLock
	{
		private readonly Semaphore semaphore;
		private readonly int maximumCount;

		internal NamedLock(int initialCount, int maximumCount, string name)
		{
			this.maximumCount = maximumCount;
			this.semaphore = new Semaphore(initialCount, maximumCount, name);
		}

		internal bool WaitOne(int millisecondsTimeout, bool exitContext)
		{
			return semaphore.WaitOne(millisecondsTimeout, exitContext);
		}

		/// <summary>
		/// Returns the count before the release.
		/// </summary>
		internal int Unlock(int releaseCount)
		{
			return semaphore.Release(releaseCount);
		}

		/// <summary>
		/// Returns how many seats are taken. The free count is read by releasing releaseCount seats
		/// and taking them back at once.
		/// </summary>
		internal int ClientCount(int releaseCount)
		{
			int free = semaphore.Release(releaseCount);
			for (int i = 0; i < releaseCount; i++)
			{
				semaphore.WaitOne(0);
			}
			return maximumCount - free;
		}

		internal void Close()
		{
			semaphore.Close();
		}
	}
}
