using System;

/// <summary>
/// The analysis launcher service event args.
/// </summary>
internal sealed class MessageEventArgs : EventArgs
{
    #region Fields

    /// <summary>
    /// User case ID that triggered this request.
    /// </summary>
    private readonly int caseUcID;

    /// <summary>
    /// User email address of the user that triggered this request.
    /// </summary>
    private readonly string userEmail;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Constructs the event args.
    /// </summary>
    /// <param name="caseUcID">
    /// UcCase that triggered the request.
    /// </param>
    /// <param name="userEmail">
    /// Email address of user who inited analysis.
    /// </param>
    public MessageEventArgs(int caseUcID, string userEmail)
    {
        // The case ID and email are fixed at construction and exposed only through getters, so
        // handlers cannot change them.
        this.caseUcID = caseUcID;
        // The email is stored as given; null or blank is allowed and reported by HasMessage.
        this.userEmail = userEmail;
    }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Get UcCase id that triggered the request.
    /// </summary>
    /// <returns>
    /// The UcCase identifier.
    /// </returns>
    public int GetCode()
    {
        return this.caseUcID;
    }

    /// <summary>
    /// Get email that triggered the request to invoke analysis.
    /// </summary>
    /// <returns>
    /// The email address of the Code Valet user.
    /// </returns>
    public string GetMessage()
    {
        return this.userEmail;
    }

    /// <summary>
    /// Returns true if we've got an email value.
    /// </summary>
    /// <returns>
    /// True/false if set.
    /// </returns>
    public bool HasMessage()
    {
        // Whitespace-only counts as no email, so "  " returns false just like null.
        return !string.IsNullOrWhiteSpace(this.GetMessage());
    }

    #endregion
}
