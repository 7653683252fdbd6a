namespace Arction.Licensing
{
	/// <summary>
	/// Represents the method that will handle the deployment event.
	/// </summary>
	/// <param name="info"><see cref="DeploymentInfo"/>.</param>
	public delegate void DeploymentHandler(DeploymentInfo info);
}
