/// <summary>
/// Exception that stores a caller-supplied text and returns it through ErrorText.
/// </summary>
internal class ChartInternalException : System.Exception
{
    private string errorText;
    /// <summary>
    /// The text is not passed to the base constructor, so Message keeps its default.
    /// </summary>
    public ChartInternalException(string text)
    {
        errorText = text;
    }
    public string ErrorText
    {
        get
        {
            return errorText;
        }
    }
}
