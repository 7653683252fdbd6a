using System;

namespace Licensing
{
	/// <summary>
	/// Members of RegistryActivator that the license manager and ActivationWorker call and the
	/// source does not hold, written for this build from their callers.
	/// </summary>
	internal partial class RegistryActivator
	{
		/// <summary>
		/// The licence names a server when its server address setting is not empty.
		/// </summary>
		internal bool UsesServer
		{
			get { return !string.IsNullOrEmpty(this.ServerAddress); }
		}

		/// <summary>
		/// A time-limited licence has an end time (ExpiresAt; DateTime.MaxValue means none).
		/// </summary>
		internal bool IsTimeLimited
		{
			get { return this.ExpiresAt < DateTime.MaxValue; }
		}

		// Like IsHostEnabled or RetryCount these read settings of the licence; the setting names
		// are in the hidden string table, which is not part of the source, so they answer as
		// GetSetting does for a setting that is not there.

		internal bool IsFloating
		{
			get { return false; }
		}

		internal bool IsEvaluation()
		{
			return false;
		}

		internal int EvaluationDaysLeft
		{
			get { return 0; }
		}

		/// <summary>
		/// The checksum IsLicensed2 compares with the stored one. How it is computed is in the
		/// hidden constant table, which is not part of the source: it can't be computed, and
		/// IsLicensed2 counts the failure as not licensed.
		/// </summary>
		internal short ComputeChecksum()
		{
			throw new NotSupportedException("The licence checksum rule is not part of the source.");
		}
	}
}
