/*
 * Builds a mailto link to the support address with a fixed, already URL-encoded subject and passes
 * it to URLHelper.OpenUrl.
 */
using System.Windows.Input;
using BRANELOR.Cyrarex.Licensing;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Analytics;

namespace BRANELOR.Cyrarex.Wind
{
    /// <summary>
    /// Open the user's mail client to send an email to Cyrarex SW Support
    /// </summary>
    public class ContactSupportCommand : CommandModel
	{
        public ContactSupportCommand()
        {
            AcceleratorKey = 'c';
            Name = "Contact Software Support...";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/Email.png";
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string mailTo = string.Format("mailto:{0}?subject=Cyrarex%20Software%20Support%20Query", "sw.support@vendor.example");
            if (!string.IsNullOrEmpty(LicenceFile.LicenceNumberString))
            {
                // When a licence number is known it is appended to the subject, with %20 supplying
                // the space: licence 1234 gives a subject ending Query%20[1234].
                mailTo += "%20["+LicenceFile.LicenceNumberString+"]";
            }
            URLHelper.OpenUrl(mailTo);
        }
    }
}
