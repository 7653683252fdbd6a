namespace BRANELOR.Cyrarex.KeywordFileEditor.MenuView
{
    /// <summary>
    /// Base of the view models of a keyword file's menus.
    /// </summary>
    public abstract class MenuVM : ViewModelBase
    {
        /// <summary>
        /// Where a new row or column goes, relative to the one the user picked.
        /// </summary>
        public enum InsertionDirection
        {
            Before,
            After
        }
    }
}
