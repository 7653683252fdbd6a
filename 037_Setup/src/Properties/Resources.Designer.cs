namespace BRANELOR.Cyrarex.Setup.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx: the setup dialog's description texts, icon and banner.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("BRANELOR.Cyrarex.Setup.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string DescriptionTextPlatform
        {
            get { return ResourceManager.GetString("DescriptionTextPlatform"); }
        }

        internal static string DescriptionTextComponents
        {
            get { return ResourceManager.GetString("DescriptionTextComponents"); }
        }

        internal static string DescriptionTextPrerequisites
        {
            get { return ResourceManager.GetString("DescriptionTextPrerequisites"); }
        }

        internal static global::System.Drawing.Icon WinIcon
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("WinIcon"); }
        }

        internal static global::System.Drawing.Bitmap InstallerBanner
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("InstallerBanner"); }
        }
    }
}
