/*
 * Opens the shared find and replace view, in replace or find mode, seeded with the first line of
 * the active editor's selection. The two commands differ only in IsReplaceMode, and both write the
 * pattern before activating and showing the view.
 */
namespace BRANELOR.Cyrarex
{
    using ICSharpCode.AvalonEdit;
    using BRANELOR.Cyrarex.KeywordFileEditor;
    using BRANELOR.Cyrarex.TextEditorView;
    using BRANELOR.Cyrarex.Util.CommandSystem;
    using System.Linq;
    using System.Windows.Input;

    public class ShowReplaceViewCommand : CommandModel
    {
        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string text = string.Empty;
            // With no active document, or a file type that is not searchable, the pattern is set
            // to empty, clearing any earlier search text.
            if (App.DocumentHost.ActiveDocument != null && FileTypesSupport.IsSearchableDocument(App.DocumentHost.ActiveDocument.FileItem.FullName))
            {
                // Other document types leave the empty string in place.
                if (App.DocumentHost.ActiveDocument is KeywordFileVM)
                    text = (App.DocumentHost.ActiveDocument as KeywordFileVM).KeywordView.Editor.SelectedText;
                else if (App.DocumentHost.ActiveDocument is TextEditorVM)
                    text = (App.DocumentHost.ActiveDocument as TextEditorVM).Editor.SelectedText;

                // Only the first line is kept, splitting on either line break character: the
                // selection "abc\r\ndef" yields "abc", and an empty selection yields an empty
                // pattern.
                text = text.Split(new char[] { '\n', '\r' }).FirstOrDefault();
            }

            App.MainView.FindAndReplaceView.SearchPattern = text;
            App.MainView.FindAndReplaceView.IsReplaceMode = true;
            // Errors from activating or showing the view are ignored, after the pattern and mode
            // have already been set.
            try
            {
                App.MainView.FindAndReplaceView.Activate();
                App.MainView.FindAndReplaceView.IsVisible = true;
            }
            catch { }
        }
    }

    public class ShowFindViewCommand : CommandModel
    {
        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string text = string.Empty;
            if (App.DocumentHost.ActiveDocument != null && FileTypesSupport.IsSearchableDocument(App.DocumentHost.ActiveDocument.FileItem.FullName))
            {
                if (App.DocumentHost.ActiveDocument is KeywordFileVM)
                    text = (App.DocumentHost.ActiveDocument as KeywordFileVM).KeywordView.Editor.SelectedText;
                else if (App.DocumentHost.ActiveDocument is TextEditorVM)
                    text = (App.DocumentHost.ActiveDocument as TextEditorVM).Editor.SelectedText;

                text = text.Split(new char[] { '\n', '\r' }).FirstOrDefault();
            }

            App.MainView.FindAndReplaceView.SearchPattern = text;
            App.MainView.FindAndReplaceView.IsReplaceMode = false;
            try
            {
                App.MainView.FindAndReplaceView.Activate();
                App.MainView.FindAndReplaceView.IsVisible = true;
            }
            catch { }
        }
    }
}
