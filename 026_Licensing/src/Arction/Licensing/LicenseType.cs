/*
 * Declares the license type, offline activation status and package enums; each begins with None,
 * which is value zero.
 */
using System;
using Arction.Licensing;

namespace Arction.Licensing
{
    /// <summary>
    /// License Type
    /// </summary>
    public enum LicenseType
    {
        None = 0,
        Trial = 1,
        Academic = 2,
        Developer = 3,
        Unknown = 4
    }
    public enum OfflineActivationDeactivationStatus
    {
        None,
        PendingOfflineDeactivationConfirmation,
        PendingOfflineActivation
    }
    public enum Package {
        None = 0,
        Bronze = 1,
        /// <summary>
        /// Later members count up from Bronze, so Platinum is 4.
        /// </summary>
        Silver,
        Gold,
        Platinum };
}
