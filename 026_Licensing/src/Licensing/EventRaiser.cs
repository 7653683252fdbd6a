using System;
using System.Threading;

namespace Licensing
{
	/// <summary>
	/// Written for this build from its callers (the type is not in the source): a timer that
	/// raises the handler after dueTime milliseconds and then every period milliseconds until
	/// Detach. CreatedTime is when it was started (ElapsedMinutes counts from it).
	/// </summary>
	internal class EventRaiser
	{
		private readonly EventHandler handler;
		private readonly DateTime createdTime;
		private Timer timer;

		internal EventRaiser(uint dueTime, uint period, EventHandler handler)
		{
			this.handler = handler;
			this.createdTime = DateTime.Now;
			this.timer = new Timer(OnTimer, null, dueTime, period);
		}

		internal DateTime CreatedTime
		{
			get { return createdTime; }
		}

		internal void Detach()
		{
			if (timer != null)
			{
				timer.Dispose();
				timer = null;
			}
		}

		private void OnTimer(object state)
		{
			handler(this, EventArgs.Empty);
		}
	}
}
