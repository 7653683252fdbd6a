namespace Arction.Wpf.SemibindableCharting
{
	/// <summary>
	/// Vertical scroll bar collection
	/// </summary>
    public class VerticalScrollBarCollection : ChildObjectCollection<VerticalScrollBar>
    {
        /// <summary>
        /// The collection adds nothing of its own; all storage and ownership handling comes from
        /// ChildObjectCollection.
        /// </summary>
        public VerticalScrollBarCollection()
            : base()
        {
            
        }                
    }
}
