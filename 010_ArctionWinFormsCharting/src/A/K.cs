namespace A
{
    /// <summary>
    /// Settings that nodes listen to (written for this build from UiSettings, which implements it, and
    /// UiSettingsNode, which calls it): F registers a receiver, H removes it and tells whether it was registered.
    /// </summary>
    internal interface K
    {
        void F(F receiver);
        bool H(F receiver);
    }
}
