namespace Arction.Licensing
{
    public partial class FormLicenseManager
    {
        /// <summary>
        /// Written for this build from its caller (the member is not in the source):
        /// CustomLicenseProvider sets it before showing the dialog at design time; it replaces the
        /// information text at the top of the dialog.
        /// </summary>
        public string NoLicenseFoundMessage
        {
            set { this.labelLicenseInformation.Text = value; }
        }
    }
}
