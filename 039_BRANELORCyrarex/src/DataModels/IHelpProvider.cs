namespace BRANELOR.Cyrarex.DataModels
{
    /// <summary>
    /// Something with a help page: its title and the page's relative URL in the help.
    /// </summary>
    public interface IHelpProvider
    {
        string HelpTitle { get; }

        string HelpURL { get; }
    }
}
