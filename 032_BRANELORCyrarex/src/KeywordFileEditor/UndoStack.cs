namespace BRANELOR.Cyrarex.KeywordFileEditor
{
    /// <summary>
    /// The undo history of a keyword file editor. The views of a file's menus hold the stack of
    /// the editor they belong to; nothing of this part records changes on it.
    /// </summary>
    public class UndoStack
    {
    }
}
