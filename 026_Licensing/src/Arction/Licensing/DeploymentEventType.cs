namespace Arction.Licensing
{
	/// <summary>
	/// Specifies the types of the deployment events.
	/// </summary>
	public enum DeploymentEventType
	{
		/// <summary>
		/// Values are 0 and 1, so an unset field reads as asyncUpdateStarted.
		/// </summary>
		asyncUpdateStarted,
		asyncUpdateCompleted,
		/// <summary>
		/// A deployment (grace) period started; added for the WinForms chart, which handles these two.
		/// </summary>
		DeploymentStarted,
		DeploymentEnded
	}
}
