namespace InstallerUtilities
{
    /// <summary>
    /// Registry hives the installers read and write.
    /// </summary>
    public enum RegistryRootKeys
    {
        HKEY_LOCAL_MACHINE,
        HKEY_USERS,
        HKEY_CURRENT_USER
    }
}
