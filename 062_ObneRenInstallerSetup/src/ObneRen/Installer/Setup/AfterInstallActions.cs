namespace ObneRen.Installer.Setup
{
    /// <summary>
    /// What the setup must do once a prerequisite package has been installed.
    /// </summary>
    public enum AfterInstallActions
    {
        Reboot
    }
}
