namespace A
{
    /// <summary>
    /// A receiver of settings changes (UiSettingsNode implements it; written for this build from the settings'
    /// calls): OEC is told that the settings changed.
    /// </summary>
    public interface F
    {
        void OEC(K settings);
    }
}
