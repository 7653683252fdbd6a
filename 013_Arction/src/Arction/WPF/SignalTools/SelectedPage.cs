using System;

namespace Arction.WPF.SignalTools
{
    /// <summary>
    /// Enum for selecting a page.
    /// </summary>
    public enum SelectedPage
    {
        /// <summary>
        /// Select Major page: Sines
        /// </summary>
        Sines,
        /// <summary>
        /// Select Major page: Squares
        /// </summary>
        Squares,
        /// <summary>
        /// Select Major page: Triangles
        /// </summary>
        Triangles,
        /// <summary>
        /// Select Major page: Random noises
        /// </summary>
        RandomNoises,
        /// <summary>
        /// Select Major page: Frequency sine sweeps
        /// </summary>
        FrequencySineSweeps,
        /// <summary>
        /// Select Major page: Amplitude sine sweeps
        /// </summary>
        AmplitudeSineSweeps,
        /// <summary>
        /// Select Major page: All
        /// </summary>
        All,        
    }
}
