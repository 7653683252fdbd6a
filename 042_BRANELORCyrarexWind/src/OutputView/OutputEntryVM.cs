namespace BRANELOR.Cyrarex.Wind.OutputView
{
    public enum EntryImportance
    {
        Information,
        Warning,
        Error
    }

    /// <summary>
    /// A line of the output view: a message, how much it matters and what it is about.
    /// </summary>
    public interface IOutputEntry
    {
        string Message { get; }

        EntryImportance Importance { get; }

        object Source { get; }
    }

    public class OutputEntryVM : IOutputEntry
    {
        public OutputEntryVM(string message, EntryImportance importance, object source)
        {
            Message = message;
            Importance = importance;
            Source = source;
        }

        public string Message { get; private set; }

        public EntryImportance Importance { get; private set; }

        public object Source { get; private set; }
    }
}
