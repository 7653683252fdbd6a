using System;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.BindableCharting
{
  /// <summary>
  /// Warnings and errors related to the engine and renderer.
  /// </summary>
  public struct EngineWarning
  {
    /// <summary>
    /// Gets or sets the severity level information of the user interface message.
    /// Note that this only reports user "warnings" about potential errors in software/hardware configuration and does not report
    /// system errors or warnings.
    /// </summary>
    /// <value>
    /// The severity level.
    /// </value>
    /// <remarks>
    /// This value indicates the (approximate) level of severity of the problem.
    /// </remarks>
    public MessageSeverity MessageSeverity;

    /// <summary>
    /// Engine warning message type.
    /// </summary>
    /// <value>
    /// Engine message type.
    /// </value>
    /// <remarks>
    /// This property can be used in custom error handling algorithms.
    /// </remarks>
    public EngineMessageType MessageType;

    /// <summary>
    /// Simple warning/error message.
    /// </summary>
    /// <value>
    /// Engine warning/error message.
    /// </value>
    public string Description;

    /// <summary>
    /// Additional detailed information to when the warning occurred.
    /// </summary>
    public string Details;

    /// <summary>
    /// Time-stamp for when the warning was added to the warning storage.
    /// </summary>
    public DateTime TimeStamp;

    #region Native converter.

    /// <summary>
    /// Casting native warnings/errors to RenderingEngine warnings/errors.
    /// </summary>
    /// <param name="src">
    /// Native warning/error.
    /// </param>
    /// <returns>
    /// RenderingEngine message converted from the native message.
    /// </returns>
    public static explicit operator EngineWarning(Arction.RenderingDefinitions.EngineWarning src)
    {
      var converted = new EngineWarning();
      // The severity, message type, description, details and time stamp are copied over.
      converted.MessageSeverity = (MessageSeverity)src.MessageSeverity;
      converted.MessageType = src.MessageType;
      converted.Description = src.Description;
      converted.Details     = src.Details;
      // The time stamp comes from the native record rather than from the time of conversion.
      converted.TimeStamp   = src.TimeStamp;
      return converted;
    }
    #endregion
  }
}
