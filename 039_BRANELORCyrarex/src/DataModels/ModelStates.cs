namespace BRANELOR.Cyrarex.DataModels
{
    /// <summary>
    /// Where a data model stands: a manager is READY before a project is loaded and INITIALIZED
    /// once it is; a model part is Consistent once it belongs to its owner and Unassigned until
    /// then.
    /// </summary>
    public enum ModelStates
    {
        READY,
        INITIALIZED,
        Consistent,
        Unassigned
    }
}
