using System;

/// <summary>
/// Event args carrying a pair of integer values.
/// </summary>
internal sealed class IntPairEventArgs : EventArgs
{
    #region Fields

    /// <summary>
    /// The first value.
    /// </summary>
    private readonly int start;

    /// <summary>
    /// The second value.
    /// </summary>
    private readonly int end;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Constructs the event args.
    /// </summary>
    /// <param name="start">
    /// The first value.
    /// </param>
    /// <param name="end">
    /// The second value.
    /// </param>
    public IntPairEventArgs(int start, int end)
    {
        // The two values are stored unchecked; start may exceed end and either may be negative.
        this.start = start;
        this.end = end;
    }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Get the first value.
    /// </summary>
    /// <returns>
    /// The first value.
    /// </returns>
    public int GetStart()
    {
        // Returns the first value exactly as passed to the constructor.
        return this.start;
    }

    /// <summary>
    /// Get the second value.
    /// </summary>
    /// <returns>
    /// The second value.
    /// </returns>
    public int GetEnd()
    {
        return this.end;
    }

    #endregion
}
