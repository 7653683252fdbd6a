using System.Security.Cryptography;

namespace BRANELOR.Cyrarex.Licensing
{    
    /// <summary>
    /// Licensing for different products
    /// </summary>
    public enum TokenAnalysisTypes
    {
        /// <summary>
        /// Numbering starts at 1, so default(TokenAnalysisTypes), which is 0, matches no named kind
        /// and can mark an unset token type.
        /// </summary>
        CyrarexStatic = 1,
        CyrarexQuasiStatic = 2,
        CyrarexTimeDomainRegularWave = 3,
        CyrarexFrequencyDomain = 4,
        CyrarexModal = 5,
        CyrarexTimeDomainRandomWave = 6,
        /// <summary>
        /// The explicit values keep each kind's number fixed even if members are reordered or
        /// renamed.
        /// </summary>
        CyrarexWindAdditionalToken = 7,
        CyrarexWaveAdditionalToken = 8
    }

    /// <summary>
    /// Structure describing a logical processor.
    /// </summary>
    public struct OSCPUInfo
    {
        /// <summary>
        ///  The physical package number within the machine. 
        ///  Package numbers start with 0.
        /// </summary>
        public int package;

        /// <summary>
        /// The physical core number within the machine. 
        /// Core numbers start with 0 and are contiguously numbered within each package. 
        /// Core numbers across packages may not be ordered relative to package numbers.
        /// </summary>
        public int core;

        /// <summary>
        /// The linear logical processor (thread) number within the machine. 
        /// Thread numbers start with 0 for the first logical processor within the first core of package 0.
        /// </summary>
        public int thread;
    }
}
