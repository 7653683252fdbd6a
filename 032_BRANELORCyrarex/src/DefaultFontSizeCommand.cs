/*
 * Resets the editor font size setting to its configured default and applies the resulting size to
 * every open keyword or plain text editor. Both the reset and the command's enablement depend on
 * the current size not exceeding the configured maximum.
 */
namespace BRANELOR.Cyrarex
{
    using ICSharpCode.AvalonEdit;
    using BRANELOR.Cyrarex.KeywordFileEditor;
    using BRANELOR.Cyrarex.Properties;
    using BRANELOR.Cyrarex.TextEditorView;
    using BRANELOR.Cyrarex.Util.CommandSystem;
    using System.Windows.Input;

    public class DefaultFontSizeCommand : CommandModel
    {
        /// <summary>
        /// Enabled only while the current size is at or below the configured maximum.
        /// </summary>
        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (Settings.Default.EditorFontSize <= Settings.Default.EditorFontMaxSize)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The same bound is checked again, so above the maximum the setting is left
            // unchanged.
            if (Settings.Default.EditorFontSize <= Settings.Default.EditorFontMaxSize)
                Settings.Default.EditorFontSize = Settings.Default.EditorFontSizeDefault;

            // This loop runs whether or not the setting changed, so a size above the maximum is
            // still pushed to the editors. Example: with maximum 30, size 24 and default 12, every
            // editor gets 12; with size 40, the setting stays 40 and 40 is applied.
            foreach(var document in App.DocumentHost.Documents)
            {
                // Documents that are neither keyword files nor text editors have no editor here
                // and are skipped.
                TextEditor textEditor = null;
                if (document is KeywordFileVM)
                    textEditor = (document as KeywordFileVM).KeywordView.Editor;
                else if (document is TextEditorVM)
                    textEditor = (document as TextEditorVM).Editor;
                else
                    continue;

                textEditor.FontSize = Settings.Default.EditorFontSize;
            }
        }
    }
}
