namespace BRANELOR.Cyrarex.TextEditorView
{
    using ICSharpCode.AvalonEdit;

    /// <summary>
    /// A plain text file open in the main window.
    /// </summary>
    public class TextEditorVM : DocumentVM
    {
        public TextEditorVM(string fileName)
            : base(fileName)
        {
            Editor = CreateEditor(fileName);
        }

        public TextEditor Editor { get; private set; }
    }
}
