using System;

namespace Arction.WPF.SignalTools
{
    /// <summary>
    /// Thrown when a generator or reader is enabled without a valid licence.
    /// </summary>
    public class LicenseNotValidException : Exception
    {
    }
}
