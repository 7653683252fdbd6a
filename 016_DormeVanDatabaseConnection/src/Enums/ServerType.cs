/*
 * Installed server kind; StandAloneServer maps to Local, every other to Shared.
 */
namespace DormeVan.DatabaseConnection.Enums
{
    public enum ServerType
    {
        StandAloneServer,
        Shared,
        MultiUser
    }
}
