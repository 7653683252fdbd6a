namespace A
{
    /// <summary>
    /// A receiver of settings change notifications (written for this build from UiSettings and UiSettingsNode):
    /// OEC is called with the settings that changed.
    /// </summary>
    internal interface F
    {
        void OEC(K settings);
    }
}
