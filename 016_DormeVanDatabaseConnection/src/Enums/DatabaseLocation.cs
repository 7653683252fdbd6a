/*
 * Chooses whose connection settings the native getters read; passed as its int.
 */
namespace DormeVan.DatabaseConnection.Enums
{
    public enum DatabaseLocation
    {
        Local,
        Shared,
    }
}
