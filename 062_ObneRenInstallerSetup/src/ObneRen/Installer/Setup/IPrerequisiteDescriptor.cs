namespace ObneRen.Installer.Setup
{
    /// <summary>
    /// Describes one prerequisite package: what it is, where its installer lies or downloads from,
    /// and whether this machine still needs it.
    /// </summary>
    public interface IPrerequisiteDescriptor
    {
        PrerequisiteTypes Type { get; }
        AfterInstallActions AfterInstallAction { get; }
        string PackageDescription { get; }
        string PackageSubfolder { get; }
        string PackageName { get; }
        string PackageInstallationArgs { get; }
        string PackageURL { get; }

        /// <summary>
        /// True when the package must be installed; isUpdate tells whether that replaces an older version.
        /// </summary>
        bool IsRequiredCallback(out bool isUpdate);
    }
}
