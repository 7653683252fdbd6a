namespace NorvaDor.Dsmps.Common.Assembly
{
    /// <summary>
    /// Product information from the attributes of an assembly.
    /// </summary>
    public interface IAssemblyInfoReader
    {
        string VersionFull { get; }

        string Copyright { get; }

        string Product { get; }

        string Description { get; }

        string Company { get; }
    }
}
