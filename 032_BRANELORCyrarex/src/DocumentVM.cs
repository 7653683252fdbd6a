namespace BRANELOR.Cyrarex
{
    using System.IO;
    using BRANELOR.Cyrarex.DataModels.FileModels;
    using BRANELOR.Cyrarex.Properties;
    using ICSharpCode.AvalonEdit;

    /// <summary>
    /// A file open in the main window, shown as text in an editor.
    /// </summary>
    public abstract class DocumentVM : ViewModelBase
    {
        protected DocumentVM(string fileName)
        {
            FileItem = new UnManagedFileDM(fileName);
        }

        public UnManagedFileDM FileItem { get; private set; }

        /// <summary>
        /// An editor holding the file's text, in the editor font size of the settings.
        /// </summary>
        protected static TextEditor CreateEditor(string fileName)
        {
            return new TextEditor { Text = File.ReadAllText(fileName), FontSize = Settings.Default.EditorFontSize, FontFamily = new System.Windows.Media.FontFamily("Consolas") };
        }
    }
}
