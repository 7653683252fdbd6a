// Stand-in for ICSharpCode.AvalonEdit (not served by any registry here): the text editor control
// with the members the Cyrarex program calls (FontSize, SelectedText), on a plain WPF text box.
using System.Windows.Controls;

namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// An editable text area; SelectedText reads (and replaces) the current selection, FontSize
    /// sets the size of the whole text.
    /// </summary>
    public class TextEditor : TextBox
    {
        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
        }
    }
}
