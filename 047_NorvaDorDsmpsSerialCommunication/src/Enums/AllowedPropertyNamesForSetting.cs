/*
 * Enumerates the parameter names that may be set; PortSpeed is its only member.
 */
namespace NorvaDor.Dsmps.SerialCommunication.Contract.Enums
{
    public enum AllowedPropertyNamesForSetting
    {
        PortSpeed
    }
}
