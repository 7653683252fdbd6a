namespace BRANELOR.Cyrarex.KeywordFileEditor.KeywordView
{
    using System;
    using ICSharpCode.AvalonEdit;

    /// <summary>
    /// Where the caret of a keyword editor is: LineChanged when it goes to another line,
    /// CaretMovedInsideLine when it moves along the same line. IsOnEquation is true while it is
    /// inside an equation "=[...]" of its line.
    /// </summary>
    public class EditingContext
    {
        private readonly TextEditor _editor;
        private int _line = -1;

        public event EventHandler LineChanged;
        public event EventHandler CaretMovedInsideLine;

        public EditingContext(TextEditor editor)
        {
            _editor = editor;
            _editor.SelectionChanged += (sender, e) => OnCaretMoved();
        }

        public bool IsOnEquation { get; private set; }

        private void OnCaretMoved()
        {
            int caret = _editor.CaretIndex;
            int line = _editor.GetLineIndexFromCharacterIndex(caret);
            int lineStart = line < 0 ? 0 : _editor.GetCharacterIndexFromLineIndex(line);
            IsOnEquation = line >= 0 && IsInEquation(_editor.GetLineText(line), caret - lineStart);

            bool lineChanged = line != _line;
            _line = line;
            var handler = lineChanged ? LineChanged : CaretMovedInsideLine;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// True when the column lies between the "=[" of an equation and its closing bracket.
        /// </summary>
        internal static bool IsInEquation(string line, int column)
        {
            int start = line.IndexOf("=[", StringComparison.Ordinal);
            while (start >= 0)
            {
                int depth = 0;
                int end = start + 1;
                for (; end < line.Length; end++)
                {
                    if (line[end] == '[')
                        depth++;
                    else if (line[end] == ']' && --depth == 0)
                        break;
                }
                if (column >= start && column <= end)
                    return true;
                start = end < line.Length ? line.IndexOf("=[", end, StringComparison.Ordinal) : -1;
            }
            return false;
        }
    }
}
