namespace Arction.Licensing
{
    /// <summary>
    /// Written for this build (the type is not in the source): the argument of DeploymentHandler: which
    /// deployment event happened and, when it ended, its licence error code. The check raises no such event
    /// (no key is accepted, so no deployment runs).
    /// </summary>
    public class DeploymentInfo
    {
        public DeploymentEventType Type;

        public int ErrorCode;
    }
}
