namespace ObneRen.Installer.Setup
{
    /// <summary>
    /// Prerequisite packages a setup can check for and install.
    /// </summary>
    public enum PrerequisiteTypes
    {
        OfficeExe,
        MicrosoftNetFrameworkRedistributable35,
        MicrosoftNetFrameworkRedistributable40Client,
        MicrosoftNetFrameworkRedistributable40FullClient,
        OptiWaveCD,
        OptiWaveReader,
        IMKL32,
        IMKL64
    }
}
