namespace BRANELOR.Cyrarex.KeywordFileEditor.KeywordView
{
    using ICSharpCode.AvalonEdit;

    /// <summary>
    /// The text view of a keyword file: the editor, where its caret is, and the commands that
    /// depend on that (help on the equation the caret is in).
    /// </summary>
    public class KeywordViewVM : ViewModelBase
    {
        public KeywordViewVM(TextEditor editor)
        {
            Editor = editor;
            EditingContext = new EditingContext(editor);
            AddCommand(new ShowEquationContextHelpCommand(EditingContext) { Name = "Help on Equations", IsVisible = false });
        }

        public TextEditor Editor { get; private set; }

        public EditingContext EditingContext { get; private set; }
    }
}
