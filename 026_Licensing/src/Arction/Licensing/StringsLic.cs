namespace Arction.Licensing
{
    /// <summary>
    /// Written for this build: the texts the licensing code reads by name from its string
    /// resources (not part of the source), in plain form.
    /// </summary>
    internal static class StringsLic
    {
        /// <summary>Follows the number of evaluation days left in the license list.</summary>
        internal static string MessageDaysUntilEvaluationExpire
        {
            get { return " days until the evaluation expires"; }
        }

        /// <summary>Shown when the license service address is not a full URL.</summary>
        internal static string MessageUrlNotify
        {
            get { return "Enter the full address of the license service, for example https://host/path, or leave it empty for the default service."; }
        }

        /// <summary>Drawn by the watermark on an unlicensed control.</summary>
        internal static string ControlLicenseText
        {
            get { return "This control is not licensed."; }
        }
    }
}
