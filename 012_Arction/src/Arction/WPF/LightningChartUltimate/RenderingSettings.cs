namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Rendering settings.
    /// </summary>
    [System.ComponentModel.Description("Rendering settings.")]
    public partial class RenderingSettings
    {
        /// <summary>
        /// Anti-aliasing level
        /// </summary>
        [System.ComponentModel.Description("Anti-aliasing level")]
        public uint AntiAliasLevel = 4;
        /// <summary>
        /// Wait for next refresh, V-Sync
        /// </summary>
        [System.ComponentModel.Description("Wait for next refresh, V-Sync")]
        public bool WaitforVSync = true;
        /// <summary>
        /// Effect caching.
        /// </summary>
        [System.ComponentModel.Description("Effect caching.")]
        public bool EffectCaching = true;

    }
}
