namespace NorvaDor.Dsmps.Desktop.Infrastructure
{
    /// <summary>
    /// The session of the signed-in user, injected into every view model.
    /// </summary>
    public interface IUserSession
    {
    }
}
