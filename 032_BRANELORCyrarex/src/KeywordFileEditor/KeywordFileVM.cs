namespace BRANELOR.Cyrarex.KeywordFileEditor
{
    using BRANELOR.Cyrarex.KeywordFileEditor.KeywordView;

    /// <summary>
    /// A keyword file open in the main window; its text is edited in the keyword view.
    /// </summary>
    public class KeywordFileVM : DocumentVM
    {
        public KeywordFileVM(string fileName)
            : base(fileName)
        {
            KeywordView = new KeywordViewVM(CreateEditor(fileName));
        }

        public KeywordViewVM KeywordView { get; private set; }
    }
}
