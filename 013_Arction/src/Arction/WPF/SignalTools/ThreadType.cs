using System.ComponentModel;

namespace Arction.WPF.SignalTools
{
    /// <summary>
    /// Definition for threading type.<br></br>
    /// </summary>
    [Description("Threading type.")]
    public enum ThreadType
    {
        /// <summary>
        /// Thread type
        /// </summary>
        Thread,
        /// <summary>
        /// Timer type
        /// </summary>
        Timer
    }
}
