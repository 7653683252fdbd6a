using System.Linq;

namespace Arction.Licensing
{
    /// <summary>
    /// Represents Arction license management
    /// </summary>
    /// <remarks> 
    /// This library must be distributed with LogicNP CryptoLicensing.dll
    /// </remarks>
    public interface IArctionLicenseManagement
    {
        /// <summary>
        /// Retries the activation of the installed license.
        /// </summary>
        Results RetryActivation();

        /// <summary>
        /// Call this method to install user’s license and activate it to the current machine.
        /// </summary>
        /// <param name="licensekey">License key to be installed.</param>
        Results InstallAndActivate(string licensekey);

        /// <summary>
        /// Call this method to install user’s license without connecting to license server. E.g. activation will take place at later time when machine is connected to internet.
        /// </summary>
        /// <param name="licensekey">License key to be installed.</param>
        Results InstallPreActivatedLicenseKey(string licensekey);

        /// <summary>
        /// Call this method to deactivate license and remove license key from the local system.
        /// </summary>
        Results DeactivateAndUninstall();

        /// <summary>
        /// Call this method for offline deactivation when user wants to deactivate the license 
        /// </summary>
        Results DeactivateOffline(ref string deactivationKey);

        /// <summary>
        /// To confirm that the product has been offline deactivated with deactivation key that was provided by Offline Deactivation Wizard.
        /// </summary>
        /// <param name="DeactivationKey">The key that was user provided by Offline Deactivation Wizard</param>
        Results ConfirmOfflineDeactivation(string DeactivationKey);

        /// <summary>
        /// To get the offline activation / deactivation status.
        /// </summary>
        OfflineActivationDeactivationStatus GetOfflineActivationDeactivationStatus();

        /// <summary>
        /// Call this method to generate unique deployment key and redistribute this key with your application's installer.
        /// </summary>
        Results GenerateDeploymentKey();

        /// <summary>
        /// Call this method to get Machine Code   
        /// </summary>
        Results GetMachineCode();

        /// <summary>
        /// Use this method to change licensing service URL. This URL address is used for activation, validation e.t.c. tasks.
        /// </summary>
        /// <param name="Url">License server URL address to be used for validation. It is recommended to keep empty by default.</param>
        Results SetLicenseServiceUrl(string Url = "");

        /// <summary>
        /// Use this method to read the URL address that will be used in licensing process (activation, validation e.t.c.)  
        /// </summary>
        Results GetLicenseServiceUrl();

        /// <summary>
        /// Use this method to start the offline activation process.
        /// </summary>
        Results OfflineActivationRequest();

        /// <summary>
        /// Reads the details of the installed license. Unlike the other members, it returns a
        /// LicenseInfo instead of a Results value.
        /// </summary>
        LicenseInfo GetLicenseInfo();
    }
}
