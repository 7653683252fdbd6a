using System;
using System.Diagnostics;

/// <summary>
/// Additional debug asserting utilities.
/// </summary>
internal static class dyhxc
{

    #region Arction Debug types

    /// <summary>
    /// Asserts if argument is false.
    /// </summary>
    /// <param name="statement">The statement.</param>
    /// <param name="message">The message.</param>
    internal static void qpuoi(bool statement, string message)
    {
        // Runs in every build, unlike the Conditional variants, and stops the caller with an
        // exception when the statement is false.
        if (!statement)
        {
            throw new Exception(string.Format(dyhxh.xrjrf(5483), message));
        }
    }

    /// <summary>
    /// Calls to this method, and the evaluation of their arguments, are removed unless
    /// ARCTION_DEBUG is defined.
    /// </summary>
    [Conditional("ARCTION_DEBUG")]
    internal static void qpuoj(bool statement, string message)
    {
    }

    /// <summary>
    /// Asserts the equal.
    /// </summary>
    /// <param name="actual">The actual value.</param>
    /// <param name="expected">The expected value.</param>
    /// <param name="message">The message.</param>
    internal static void qpuok(double actual, double expected, string message = "")
    {
        // A null or empty message is replaced by a formatted one that includes both values.
        if (message == null || message.Length == 0)
        {
            message = string.Format(dyhxh.xrjrf(5594), actual, expected);
        }
        // Exact double equality, so values that differ only by rounding still throw.
        qpuoi(actual == expected, message);
    }

    [Conditional("ARCTION_DEBUG")]
    internal static void qpuol(double actual, double expected, string message)
    {
    }

    [Conditional("ARCTION_DEBUG")]
    internal static void qpuom(double actual, double expected, double tolerance, string message)
    {
    }

    /// <summary>
    /// Asserts the equal.
    /// </summary>
    /// <param name="actual">The actual value.</param>
    /// <param name="expected">The expected value.</param>
    /// <param name="message">The message.</param>
    internal static void qpuon(long actual, long expected, string message)
    {
        // Always checked; a mismatch throws through qpuoi.
        qpuoi(actual == expected, message);
    }

    [Conditional("ARCTION_DEBUG")]
    internal static void qpuoo(long actual, long expected, string message)
    {
    }

    /// <summary>
    /// Not Conditional, so calls stay in every build.
    /// </summary>
    internal static void qpuop(string message)
    {
    }

    #endregion
}
