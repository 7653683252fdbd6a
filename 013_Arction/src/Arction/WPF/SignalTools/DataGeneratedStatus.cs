namespace Arction.WPF.SignalTools
{
    /// <summary>
    /// Status of data generation.
    /// </summary>
    public enum DataGeneratedStatus
    {
        /// <summary>
        /// Data generated successfully
        /// </summary>
        Ok = 0,
        /// <summary>
        /// Unknown error
        /// </summary>
        UnknownError = 1,
    }
}
