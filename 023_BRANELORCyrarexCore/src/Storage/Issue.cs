namespace BRANELOR.Cyrarex.Core
{
    /// <summary>A problem found in a keyword file: message, severity and line number (-1 when unknown).</summary>
    public class Issue
    {
        public Issue(string message, IssueLevels level, int lineNumber)
        {
            Message = message;
            Level = level;
            LineNumber = lineNumber;
        }

        public string Message { get; private set; }

        public IssueLevels Level { get; private set; }

        public int LineNumber { get; private set; }

        public override string ToString()
        {
            return string.Format("{0} (line {1}): {2}", Level, LineNumber, Message);
        }
    }

    /// <summary>Maps the level written in a syntax constraint to an issue level.</summary>
    public static class IssueLevelConverter
    {
        public static IssueLevels Convert(InvalidWhenLevel level)
        {
            switch (level)
            {
                case InvalidWhenLevel.Error: return IssueLevels.Error;
                case InvalidWhenLevel.Warning: return IssueLevels.Warning;
                default: return IssueLevels.Info;
            }
        }
    }
}
