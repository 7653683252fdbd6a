namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from its callers: an object whose cached references can be dropped (AxisBase).
    /// </summary>
    internal interface IUpdatableObject
    {
        void InvalidateCachedReferences();
    }
}
