namespace Arction.Licensing
{
    /// <summary>
    /// Written for this build (the type is not in the source): the argument of DeploymentHandler.
    /// Nothing in the build reads it, so it has no members.
    /// </summary>
    public class DeploymentInfo
    {
    }
}
